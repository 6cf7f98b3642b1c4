/*
 * Member-less PropertyAttribute that marks a field for a matching property drawer.
 */
using UnityEngine;

public class LayerAttribute : PropertyAttribute { }
