/// <summary>
/// Three-way split into Top, Middle and Bottom, visible only within its assembly.
/// </summary>
internal enum PartitionSide { Top, Middle, Bottom }
