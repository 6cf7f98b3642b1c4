/*
 * Member-less PropertyAttribute whose effect depends on a drawer keyed to it.
 */
using UnityEngine;

public class ReadOnlyAttribute : PropertyAttribute
{
}
