/*
 * A loading-screen canvas with no behaviour beyond MenuCanvas.
 */
using UnityEngine;

public class StartLoadingCanvas : MenuCanvas
{
}
