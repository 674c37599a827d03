using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
#if UNITY_EDITOR
using UnityEditor;
#endif

//=============================================================================
//=============================================================================
public class scpConsoleGame : Singleton<scpConsoleGame>
{
    //=============================================================================
    //=============================================================================
    //--- Unity   -------------------------------------------------------------
#pragma warning disable 0414, 0219
    protected static scpConsoleGame gscCurrent;
    private const int I_Margin = 20;
    [SerializeField]
    private bool gbDebugMode = false;
    [Header("0:Low <-> 5:High Q")]
    [SerializeField]
    private Color[] pacColorQlt;
    [SerializeField]
    private Font poFont;
    [SerializeField]
    private bool pbBold;
    private Vector2 gv2ScrollPosition;

    [Header("Visible")]
    public bool pbShow = false;
    [SerializeField]
    private bool gbMMap = false;
    [SerializeField]
    private bool gbFPS = false;
    [SerializeField]
    private bool gbPlayerPrfs = false;
    [SerializeField]
    private bool gbSetFPS = false;
    [SerializeField]
    private bool gbFullScreen = false;

    [Header("No Screen Saver")]
    [SerializeField]
    private bool gbScreenSaver = false;
    public GameObject poMapMemoryCanvas;

#pragma warning restore 0414, 0219

    //---   ------------------------------------------------------------------
    private static readonly Dictionary<LogType, Color> plLogTypeColors = new Dictionary<LogType, Color>
    {
        { LogType.Assert, Color.white },
        { LogType.Error, Color.red },
        { LogType.Exception, Color.yellow },
        { LogType.Log, Color.cyan },
        { LogType.Warning, new Color(1f, 125f / 255f, 0f) }
    };
    //--- Window ---
    [SerializeField]
    private string gszVersionBase = "v.0.";
    [SerializeField]
    private bool gbDontDestroyOnLoad = true;
    [SerializeField]
    private Color pcColor = Color.white;
    [SerializeField]
    private int piFontSize = 1;
    [SerializeField]
    private KeyCode pxOpenKey = KeyCode.Tab;
    [SerializeField]
    private KeyCode pxToggleKey = KeyCode.Backspace;
    private struct X_Log
    {
        public string szMessage;
        public string szStackTrace;
        public LogType xType;
    }
    private List<X_Log> glxLogs = new List<X_Log>();
    [SerializeField]
    private bool gbCollapse = true;
    [SerializeField]
    private bool gbAutoQlty = true;
    [SerializeField]
    private int giMinFPS = 30;

    [Header("Garbage Collector FPS")]
    [SerializeField][Range(30, 300)]
    private int giGarbageCol = 120;

    private Rect grWindow = new Rect(I_Margin, I_Margin, Screen.width - (2 * I_Margin), Screen.height - (2 * I_Margin));
    private Rect grTitleBar = new Rect(0, 0, 10000, 20);
    private GUIContent guClearLabel = new GUIContent("Clear", "Clear the contents of the console.");
    private GUIContent guClipBoard = new GUIContent("Copy", "Copy to Clipboard.");
    private GUIContent guCollapseLabel = new GUIContent("Collapse", "Hide repeated messages.");
    private GUIContent guAutoQlty = new GUIContent("AutoQ", "Auto Qualitty.");
    private GUIContent guQltyPrev = new GUIContent("-Q", "Prev graphics quality.");
    private GUIContent guQltyNext = new GUIContent("+Q", "Next graphics quality.");
    private GUIContent guMMapLabel = new GUIContent("MMap", "memory Map.");
    private GUIContent guFPSLabel = new GUIContent("FPS", "Show FPS.");
    private GUIContent guFPSMin = new GUIContent("FPSMin", "Min FPS.");
    private GUIContent guFPSPlayerPrfs = new GUIContent("Player", "Show Players Prefs");

    //---
    [Range(1, 10)] public float pfFPSDelta = 5;
    //---
    private char[] gacMove = { '-', '\\', '|', '/' };
    private int giFPS;
    private int giFPSFrames;
    private int giFPSCountCurr;
    private int giQltLevel = 5;
    private float gfFPSTime;
    //=============================================================================
    //=============================================================================
    protected static scpConsoleGame pscCurrent
    {
        get
        {
            if (gscCurrent == null)
            {
                Debug.Log("scpConsoleGame no loaded!!!");
            }
            return gscCurrent;
        }
    }
    //---
    private void Awake()
    {
        if (gscCurrent != null)
        {
            Debug.LogWarning("Multiple scpConsoleGame in scene...this is not supported.");
            Destroy(gameObject);
            return;
        }
        gscCurrent = this;
        if (gbDontDestroyOnLoad)
        {
            DontDestroyOnLoad(gameObject);
        }
        Debug.Log("scpConsoleGame instance set.");
    }
    //---
    private void Start()
    {
        Screen.fullScreen = gbFullScreen;
        Screen.sleepTimeout = (gbScreenSaver ? SleepTimeout.SystemSetting : SleepTimeout.NeverSleep);
        giFPS = 0;
        giFPSFrames = 0;
        gfFPSTime = 0;
        QualitySettings.SetQualityLevel(giQltLevel);
    }
    //---
    void OnEnable()
    {
        useGUILayout = true;
        Application.logMessageReceived += vHandleLog;
    }
    //---
    void OnDisable()
    {
        useGUILayout = false;
        Application.logMessageReceived -= vHandleLog;
    }
    //---
    private void Update()
    {
        if (Input.GetKey(pxOpenKey) && Input.GetKeyDown(pxToggleKey))
        {
            pbShow = !pbShow;
        }
        if ((giGarbageCol > 0) && (Time.frameCount % giGarbageCol) == 0)
            GC.Collect();
    }
    //---
    private void LateUpdate()
    {
        if (gbFPS)
        {
            vUpdateFPS(gbAutoQlty);
        }
    }
    //---
    private void OnGUI()
    {
        if (pbShow)
        {
            grWindow = GUILayout.Window(1, grWindow, vConsoleWindow, szGetGameVersion());
        }
        else if (gbFPS)
        {
            vShowFPS();
        }
    }
    //---
    private void vConsoleWindow(int windowID)
    {
        GUI.color = pcColor;
        if (poFont != null)
        {
            GUI.skin.font = poFont;
        }
        GUIStyle plLabelStyle = new GUIStyle(GUI.skin.GetStyle("label"));
        if (piFontSize > 1)
        {
            plLabelStyle.fontSize = piFontSize;
        }
        if (pbBold)
        {
            plLabelStyle.fontStyle = FontStyle.Bold;
        }

        gv2ScrollPosition = GUILayout.BeginScrollView(gv2ScrollPosition);

        string szLog = string.Empty;
        if (gbPlayerPrfs)
        {
        }
        else
        {
            for (int i = 0; i < glxLogs.Count; i++)
            {
                X_Log log = glxLogs[i];
                if (gbCollapse)
                {
                    bool bFlCollapse = i > 0 && log.szMessage == glxLogs[i - 1].szMessage;
                    if (bFlCollapse)
                    {
                        continue;
                    }
                }
                GUI.contentColor = plLogTypeColors[log.xType];
                GUILayout.Label(log.szMessage, plLabelStyle);
            }
        }
        GUILayout.EndScrollView();

        GUI.contentColor = Color.white;
        GUILayout.BeginHorizontal();

        GUI.color = Color.white;
        if (GUILayout.Button(guClearLabel))
        {
            glxLogs.Clear();
        }
        if (GUILayout.Button(guClipBoard))
        {
            vCBCopy(szLogs2Txt());
        }

        gbCollapse = GUILayout.Toggle(gbCollapse, guCollapseLabel, GUILayout.ExpandWidth(false));
        gbAutoQlty = GUILayout.Toggle(gbAutoQlty, guAutoQlty, GUILayout.ExpandWidth(false));

        if (GUILayout.Button(guQltyPrev, GUILayout.Width(40)))
        {
            vSetNextQuality(-1);
        }
        if (GUILayout.Button(guQltyNext, GUILayout.Width(40)))
        {
            vSetNextQuality(+1);
        }
        if (GUILayout.Button(guMMapLabel, GUILayout.Width(80)))
        {
            vSwapMemoryMap();
        }

        gbFPS = GUILayout.Toggle(gbFPS, guFPSLabel, GUILayout.ExpandWidth(false));
        gbSetFPS = GUILayout.Toggle(gbSetFPS, guFPSMin, GUILayout.ExpandWidth(false));
        gbPlayerPrfs = GUILayout.Toggle(gbPlayerPrfs, guFPSPlayerPrfs, GUILayout.ExpandWidth(false));

        GUILayout.EndHorizontal();

        GUI.DragWindow(grTitleBar);
        if (GUI.changed)
        {
            vSwapFrameRate();
        }
    }
    //---
    private void vSetNextQuality(int i_Dir)
    {
        if (i_Dir < 0)
        {
            QualitySettings.DecreaseLevel();
        }
        else if (i_Dir > 0)
        {
            QualitySettings.IncreaseLevel();
        }
        giQltLevel = QualitySettings.GetQualityLevel();
    }
    //---
    void vHandleLog(string sz_Message, string sz_StackTrace, LogType x_Type)
    {
        glxLogs.Add(new X_Log
        {
            szMessage = sz_Message,
            szStackTrace = sz_StackTrace,
            xType = x_Type
        });
    }
    //---
    private void vShowFPS()
    {
        string szQLevel = String.Concat(Time.timeScale.ToString("0.00"), " ",
                                        QualitySettings.names[giQltLevel].Substring(0, 3),
                                        gacMove[giFPSCountCurr % gacMove.Length].ToString(), " ",
                                        giFPS.ToString());
        GUIStyle FPS_Style = new GUIStyle("label");
        FPS_Style.alignment = TextAnchor.MiddleCenter;
        Rect rFPS = new Rect(I_Margin / 2, I_Margin / 2, 6 * I_Margin, I_Margin * 1.5f);
        Color cFPSColor = GUI.color;
        Color cFPSBGColor = GUI.backgroundColor;

        GUI.Box(rFPS, GUIContent.none);
        GUI.backgroundColor = Color.black;
        GUI.color = pacColorQlt[Mathf.Clamp(giQltLevel, 0, pacColorQlt.Length - 1)];
        GUI.Label(rFPS, szQLevel, FPS_Style);

        GUI.backgroundColor = cFPSBGColor;
        GUI.color = cFPSColor;
    }
    //---
    private string szLetraLevel()
    {
        string szLetraLvl = QualitySettings.names[QualitySettings.GetQualityLevel()].Substring(0, 1);
        return szLetraLvl;
    }
    //---
    private string szGetGameVersion()
    {
        string szVersion = Application.companyName +
                            " / '" + Application.productName + "'" +
                            " [ " + gszVersionBase + Application.version + " - " + Application.identifier + " ] SPAIN®";
        return szVersion;
    }
    //---
    //---
    public string szGetProjectName()
    {
        string szProject = string.Empty;
        string[] astAux;
        astAux = Application.dataPath.Split('/');
        szProject = astAux[astAux.Length - 2];
        return szProject;
    }
    //---
    private void vSwapFrameRate()
    {
        if (gbSetFPS)
        {
            int iNewFR = Mathf.Max(I_Margin, giFPS);
            QualitySettings.vSyncCount = 0;
            Application.targetFrameRate = iNewFR;
        }
        else
        {
            QualitySettings.vSyncCount = 1;
            Application.targetFrameRate = 300;
        }
    }
    //---
    private void vUpdateFPS(bool b_SetQlty)
    {
        giFPSFrames++;
        gfFPSTime += Time.unscaledDeltaTime;
        if (gfFPSTime > pfFPSDelta)
        {
            giFPS = (int)(giFPSFrames / pfFPSDelta);
            gfFPSTime = 0;
            giFPSFrames = 0;
            giFPSCountCurr++;
            if (b_SetQlty)
            {
                vAdjustQlty();
            }
        }
    }
    //---
    private void vAdjustQlty()
    {
        if (giFPS < giMinFPS)
        {
            QualitySettings.DecreaseLevel();
        }
        else if (giFPS > 1.2f * giMinFPS)
        {
            QualitySettings.IncreaseLevel();
        }
        giQltLevel = QualitySettings.GetQualityLevel();
    }
    //---
    public void vSwapMemoryMap()
    {
        poMapMemoryCanvas.SetActive(!poMapMemoryCanvas.activeSelf);
    }
    //---
    private string szLogs2Txt()
    {
        string szText = string.Empty;
        for (int i = 0; i < glxLogs.Count; i++)
        {
            szText += glxLogs[i].szMessage + "\n";
        }
        return szText;
    }
    //---
    private void vCBCopy(string sz_Text)
    {
        TextEditor te = new TextEditor();
        te.text = sz_Text;
        te.SelectAll();
        te.Copy();
    }
}
