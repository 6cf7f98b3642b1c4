/*
 * PropertyAttribute whose UseDefaultTagFieldDrawer flag starts false for a drawer to read.
 */
using UnityEngine;

public class TagSelectorAttribute : PropertyAttribute
{
    public bool UseDefaultTagFieldDrawer = false;
}
