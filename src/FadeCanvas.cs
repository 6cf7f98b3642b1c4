/*
 * A menu canvas with no behaviour of its own beyond what MenuCanvas provides.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class FadeCanvas : MenuCanvas
{
    
}
