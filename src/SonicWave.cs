/// <summary>
/// The bat's sonic wave, sent from each wing in a sweep: flies straight ahead at Speed like the
/// wing slash, striking what it meets.
/// </summary>
public class SonicWave : WingSlash
{
}
