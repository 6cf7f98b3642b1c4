/*
 * Moves a camera sideways in step with the main menu's horizontal scroll snap. Start looks up the
 * main menu canvas, records the X of each camera marker and sets the starting target to marker 1.
 * While the snap scrolls, Update maps its normalizeSpeed in -1..1 onto the span between markers 2,
 * 1 and 0. Every frame it eases the camera toward that target.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class IslandHandler : MonoBehaviour
{
    [SerializeField]
    private GameObject m_cameraObj;

    [SerializeField]
    private GameObject[] m_cameraPos;

    [SerializeField]
    private List<float> m_cameraPosX = new List<float>();

    [SerializeField]
    private MainMenuCanvas mainMenuCanvas;

    [SerializeField]
    private GameObject m_levelSelectPos;

    private Vector3 targetPos;

    [SerializeField, Range(-1f, 1f)]
    private float value;

    private float cameraSpeed = 15;

    private void Start()
    {
        mainMenuCanvas = Singleton<MenuMgr>.Instance.GetCanvas(MenuCanvasType.MAINMENU_CANVAS) as MainMenuCanvas;

        foreach (GameObject c in m_cameraPos)
        {
            // Appended in m_cameraPos order; Update reads indices 0 to 2.
            m_cameraPosX.Add(c.transform.position.x);
        }
        targetPos = m_cameraPos[1].transform.position;
    }

    private void Update()
    {
        if (mainMenuCanvas != null)
        {
            // Skips the frame while the snap reference is missing, so the camera stays where it
            // is.
            if (mainMenuCanvas.IsHorizontalSnapNull)
                return;

            if (mainMenuCanvas.GetHorizontalSnap.isScrolling())
            {
                // Example: with marker X values -10, 0 and 10 and a normalizeSpeed of 0.5, Map
                // returns -5, halfway from marker 1 to marker 0.
                if (mainMenuCanvas.GetHorizontalSnap.normalizeSpeed >= 0)
                    targetPos = new Vector3((float)Map(m_cameraPosX[1], m_cameraPosX[0], 0, 1, mainMenuCanvas.GetHorizontalSnap.normalizeSpeed) ,m_cameraObj.transform.position.y, m_cameraObj.transform.position.z);
                else
                    targetPos = new Vector3((float)Map(m_cameraPosX[2], m_cameraPosX[1], -1, 0, mainMenuCanvas.GetHorizontalSnap.normalizeSpeed), m_cameraObj.transform.position.y, m_cameraObj.transform.position.z);
            }

            // The target keeps its last value once scrolling stops, and Lerp with a factor of 15
            // times frame time closes part of the gap each frame.
            m_cameraObj.transform.position = Vector3.Lerp(m_cameraObj.transform.position, targetPos, cameraSpeed * Time.deltaTime);
        }
    }

    /// <summary>
    /// Linear remap clamped at both ends: a value at or below from2 gives from, and a value at or
    /// above to2 gives to. Example: Map(2, 4, -1, 0, -0.25) returns 3.5.
    /// </summary>
    public double Map(double from, double to, double from2, double to2, double value)
    {
        if (value <= from2)
        {
            return from;
        }
        else if (value >= to2)
        {
            return to;
        }
        else
        {
            return (to - from) * ((value - from2) / (to2 - from2)) + from;
        }
    }
}
