/*
 * Switches the view between three serialized cameras by activating one camera's GameObject and
 * deactivating the other two, and exposes the island and main cameras as GameObjects. The island
 * camera can also be turned about its Y axis with LeanTween, and the requested menu canvas is
 * shown through MenuMgr only after that turn ends.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// 作用：摄像机管理类
/// </summary>
public class CameraMgr : Singleton<CameraMgr>
{
    //*************成员******************
    //主摄像机
    [SerializeField]
    private Camera m_mainCamera;
    //岛屿界面摄像机
    [SerializeField]
    private Camera m_islandCamera;
    //关卡主界面摄像机
    [SerializeField]
    private Camera m_levelCamera;

    //***************属性***************
    //得到岛屿摄像机
    public GameObject IslandCamera
    {
        get
        {
            return m_islandCamera.gameObject;
        }
    }
    //得到主摄像机
    public GameObject MainCamera
    {
        get
        {
            return m_mainCamera.gameObject;
        }
    }
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
    //*************方法*****************

    /// 作用：相机切换
    /// <summary>
    /// 岛屿相机
    /// </summary>
    public void ShowIslandCamera()
    {
        // Each Show method sets all three cameras, so exactly one stays active whatever the
        // previous state was.
        m_islandCamera.gameObject.SetActive(true);
        m_mainCamera.gameObject.SetActive(false);
        m_levelCamera.gameObject.SetActive(false);
    }

    //相机可作为常驻游戏类型，在切换场景归类时要记得隐藏显示的摄像机
    /// <summary>
    /// 显示主界面的摄像机
    /// </summary>
    public void ShowMainCamera()
    {
        m_mainCamera.gameObject.SetActive(true);
        m_islandCamera.gameObject.SetActive(false);
        m_levelCamera.gameObject.SetActive(false);
    }

    /// <summary>
    /// 显示关卡摄像机
    /// </summary>
    public void ShowLevelCamera()
    {
        m_mainCamera.gameObject.SetActive(false);
        m_islandCamera.gameObject.SetActive(false);
        m_levelCamera.gameObject.SetActive(true);
    }

    /// <summary>
    /// 旋转岛屿摄像机到指定岛屿
    /// </summary>
    public void RotateIslandCameraTo(MenuMap currentMap, MenuCanvasType menuCanvas)
    {
        // Stops any earlier tween on this camera so a new rotation does not compete with one still
        // running.
        LeanTween.cancel(m_islandCamera.gameObject);
        // The map's enum value is used directly as the target Y angle in degrees, reached over 2
        // seconds; a member valued 90 turns the camera to 90 degrees.
        LeanTween.rotateY(m_islandCamera.gameObject, (int)currentMap, 2).setOnComplete(()=> 
        {
            MenuMgr.Instance.ShowCanvas(menuCanvas);
        });
    }
}
