/*
 * Owns the NGUI root, the shared upper-menu currency and key widgets, and the panels that UI
 * frames are created under. Awake finds the camera and panel children, raises the root's manual
 * height on narrow screens and collects the tagged widgets. Start then draws them once. Each
 * public Refresh* method first writes the amount into Info.jAccountInfo and then redraws the
 * matching widget. Create and GetPanelChild choose between the top panel and the main panel.
 */
using UnityEngine;

public class GUIMgr : MonoBehaviour
{
	static GUIMgr _instance = null;
	
	/// <summary>
	/// Looks up the one GUIMgr in the scene on first access and caches it. When none exists it logs
	/// an error and returns null.
	/// </summary>
	static public GUIMgr single
	{
		get
		{
			if (_instance == null)
			{
				_instance = GameObject.FindObjectOfType(typeof (GUIMgr)) as GUIMgr;
				if (_instance == null)
				{
					Debug.LogError("Can not found object '" + typeof(GUIMgr).Name + "'");
					return null;
				}
			}
			
			return _instance;
		}
	}
	
	[HideInInspector] public Camera cam;
	[HideInInspector] public Camera camTop;
	
	private UIRoot objUIRoot = null;
	
	static public float origin_widthScreen = 0.0f;
	static public float origin_heightScreen = 0.0f;
	/// <summary>
	/// Read from Screen once, when the class is first initialised, not each frame, so screenRate
	/// and the Awake height check reflect the resolution at that moment.
	/// </summary>
	static public float widthScreen = Screen.width;
	static public float heightScreen = Screen.height;
	
	static public float screenRate
	{
		get { return (widthScreen / heightScreen); }
	}
	
	public UIRoot uiRoot
	{
		get { return objUIRoot; }
	}
	
	GameObject objPanel;
	GameObject objPanelTop;
	/// <summary>
	/// Default design height. Awake raises it on screens narrower than 16:10, and GetManualHeight
	/// returns whichever value was chosen.
	/// </summary>
	int manualHeight = 1000;
	
	/// <summary>
	/// Can only become true when a CameraTop child was found, because UseTopLayer ignores requests
	/// otherwise.
	/// </summary>
	bool useTopLayer = false;
    FrameUpperMenuKey uiKeyAdv = null; 			// 남은 입장 가능 회수. 시공의 열쇠 갯수 
    FrameUpperMenuKey uiKeyBoss = null;			// 남은 입장 가능 횟수. 합동 보스출현의 징표 갯수
    FrameUpperMenuKey uiKeyPVP = null; 			// 남은 입장 가능 횟수. PVP 노크권 갯수
    FrameUpperMenuKey uiKeyDim = null; 			// 남은 입장 가능 횟수. 차원의틈
    
    UILabel uiCubic = null;
    UILabel uiFriendPoint = null;
    UILabel uiGold = null;
	
	void Awake()
	{
		objUIRoot    = GetComponent<UIRoot>();
		
		Transform transCam = transform.FindChild("Camera");
		cam          = transCam.camera;
		objPanel     = transCam.FindChild("Panel").gameObject;
		
		// CameraTop is optional; when it is absent, camTop and objPanelTop stay null.
		Transform transCamTop = transform.FindChild("CameraTop");
		if ( transCamTop )
		{
			camTop       = transCamTop.camera;
			objPanelTop  = transCamTop.FindChild("Panel").gameObject;
		}
		
		if ( (widthScreen / heightScreen) < 1.6f )
		{
			// Computes ceil(height * 1600 / width). For 1024x768 the ratio is 1.33, 768*16/1024 =
			// 12, and times 100 gives 1200, which is written to the UIRoot. A 1280x800 screen is
			// exactly 1.6 and keeps 1000.
			manualHeight = (int)Mathf.Ceil(( (heightScreen * 16.0f) / widthScreen ) * (100.0f/10.0f) * 10.0f);
		    if ( manualHeight > 1000)
		    {    
				gameObject.GetComponent<UIRoot>().manualHeight = manualHeight;
			}
		}
		
        GameObject objItem = null;
		
        // Each widget is optional and found by tag. A missing one leaves its field null, and the
        // refresh and event methods below skip it.
        objItem = GameObject.FindGameObjectWithTag("UIGold");
		if ( objItem )
           uiGold = objItem.GetComponentInChildren<UILabel>();
		
		objItem = GameObject.FindGameObjectWithTag("UICubic");
		if ( objItem )
           uiCubic = objItem.GetComponentInChildren<UILabel>();
		
        objItem = GameObject.FindGameObjectWithTag("UIKeyAdv");
		if ( objItem )
        {    
           uiKeyAdv = objItem.GetComponent< FrameUpperMenuKey >();
           uiKeyAdv.keyType = JClass.EKeyType.eKeyAdv;
		}
		
        objItem = GameObject.FindGameObjectWithTag("UIKeyBoss");
		if ( objItem )
        {    
           uiKeyBoss = objItem.GetComponent< FrameUpperMenuKey >();
           uiKeyBoss.keyType = JClass.EKeyType.eKeyBoss;
		}
		
        objItem = GameObject.FindGameObjectWithTag("UIKeyPVP");
		if ( objItem )
        {   
           uiKeyPVP = objItem.GetComponent< FrameUpperMenuKey >();	 
           uiKeyPVP.keyType = JClass.EKeyType.eKeyPVP;
		}
		
        objItem = GameObject.FindGameObjectWithTag("UIKeyDim");
		if ( objItem )
        {
           uiKeyDim = objItem.GetComponent< FrameUpperMenuKey >();
           // The UIKeyDim widget is bound to the eKeyWeekly key type.
           uiKeyDim.keyType = JClass.EKeyType.eKeyWeekly;
		}
		
        objItem = GameObject.FindGameObjectWithTag("UIFPoint");
		if ( objItem )
        {
           uiFriendPoint = objItem.GetComponentInChildren<UILabel>();	
		}
	}
	
    void Start()
    {
	    _ui_refresh_gold();
        _ui_refresh_cubic();
        _ui_refresh_fpoint();
        _ui_refresh_keyadv();
        _ui_refresh_keypvp();
        _ui_refresh_keyboss();
        _ui_refresh_keydim();
    }
	    
    /// <summary>
    /// Plays the gold sound only when the amount changes, then stores it, updates the held-gold
    /// achievement and redraws. Does nothing when no account record is loaded.
    /// </summary>
    public void RefreshGold(int amount)
    {
	 	if ( Info.jAccountInfo == null ) return;
        if (Info.jAccountInfo.m_nGold != amount)
        {
            ContainerSys.SoundContainer.single.Play("addgold");
        }
        Info.jAccountInfo.m_nGold = amount;
        JData.UpdateGoogleAchieve(JDict.EGoogleAchieve.eHOLD_GOLD);
        _ui_refresh_gold();
    }
	
    void _ui_refresh_gold()
    {       
        if (uiGold == null) return;
        uiGold.text = Info.jAccountInfo.m_nGold.ToString();
    }
    
    public void RefreshCubic(int amount)
    {
        if ( Info.jAccountInfo.m_nCubic != amount)
        {
            ContainerSys.SoundContainer.single.Play("addcubic");
        }
        Info.jAccountInfo.m_nCubic = amount;
        _ui_refresh_cubic();
    }
	    
    void _ui_refresh_cubic()
    {
        if (uiCubic == null) return;     
        uiCubic.text = Info.jAccountInfo.m_nCubic.ToString();
    }
	
    public void RefreshFriendPoint(short amount)
    {
        Info.jAccountInfo.m_sFriendPoint = amount;
        _ui_refresh_fpoint();
    }
	
    void _ui_refresh_fpoint()
    {
        if (uiFriendPoint == null) return;
		
    	// At or above the cap the label reads "MAX": with a cap of 100, both 100 and 120 show
    	// "MAX", while 99 shows "99".
    	int max = (int)JData.Statics.m_sFriendPointMax;
        if ( Info.jAccountInfo.m_sFriendPoint >= max )
            uiFriendPoint.text = "MAX";
    	else
            uiFriendPoint.text = Info.jAccountInfo.m_sFriendPoint.ToString();
    }
    
    public void RefreshKeyAdv(short amount)
    {
        if (Info.jAccountInfo.m_sAdvCompass != amount)
        {
            ContainerSys.SoundContainer.single.Play("addkey");
        }
        Info.jAccountInfo.m_sAdvCompass = amount;   
        _ui_refresh_keyadv();
    }
    
    void _ui_refresh_keyadv()
    {
        if (uiKeyAdv == null) return;
        uiKeyAdv.refreshKey();      
    }
    
    public void RefreshKeyBoss(short amount)
    {
        if (Info.jAccountInfo.m_sBossCompass != amount)
        {
            ContainerSys.SoundContainer.single.Play("addkey");
        }
        Info.jAccountInfo.m_sBossCompass = amount;   
        _ui_refresh_keyboss();
    }
    
    void _ui_refresh_keyboss()
    {
        // A missing boss-key widget is searched for again by tag on every redraw, so one that
        // appears after Awake is picked up later.
        if (uiKeyBoss == null)
        {
            GameObject objItem = GameObject.FindGameObjectWithTag("UIKeyBoss");
            if (objItem != null)
                uiKeyBoss = objItem.GetComponent<FrameUpperMenuKey>();
            
            // 이래도 없으면 NULL;
            if (uiKeyBoss == null)
                return;
        }
        uiKeyBoss.refreshKey();      
    }
    
    public void RefreshKeyDim(short amount)
    {
        if (Info.jAccountInfo.m_sDIMCompass != amount)
        {
            ContainerSys.SoundContainer.single.Play("addkey");
        }
        Info.jAccountInfo.m_sDIMCompass = amount; 
        _ui_refresh_keydim();
    }
	    
    
    void _ui_refresh_keydim()
    {
        if (uiKeyDim == null) return;
        uiKeyDim.refreshKey();      
    }
    
    /// <summary>
    /// Unlike the other key setters, this plays the key sound on every call, even when the count is
    /// unchanged.
    /// </summary>
    public void RefreshKeyPVP(short amount)
    {
        Info.jAccountInfo.m_sPVPCompass = amount;
        ContainerSys.SoundContainer.single.Play("addkey");   
        _ui_refresh_keypvp();
    }
	
    void _ui_refresh_keypvp()
    {
        if (uiKeyPVP == null) return;
        uiKeyPVP.refreshKey();    
    }
    
    public bool IsUseTopLayer()
    {
        return useTopLayer;
    }
    
    public void UseTopLayer(bool use)
    {
        if( camTop == null ) return;
        useTopLayer = use;
    }
    
	public GameObject Create(GameObject prefab)
	{
		return Create(prefab, null);
    }
    
	/// <summary>
	/// Adds the prefab under the top panel when the top layer is on and available, otherwise under
	/// the main panel, and hands objInfo to the prefab's Frame. The prefab must carry a Frame
	/// component.
	/// </summary>
	public GameObject Create(GameObject prefab, GameObject objInfo)
	{
		// The prefab's own local position is saved before parenting and applied again afterwards.
		Vector3 temp = prefab.transform.localPosition;

		GameObject objCreate = NGUITools.AddChild((useTopLayer && (camTop != null)) ? objPanelTop: objPanel, prefab);
		objCreate.name = prefab.name;
		objCreate.transform.localPosition = temp;
		
		Frame frame = objCreate.GetComponent<Frame>();
		frame.objInfo = objInfo;
		return objCreate;
	}
	
	/// <summary>
	/// Searches the top panel first, so a child with the same name there wins over one in the main
	/// panel. Returns null when neither panel has it.
	/// </summary>
	public Transform GetPanelChild(string name)
	{
		Transform trans = null;
		
		if ( objPanelTop )
			trans = objPanelTop.transform.FindChild(name);
		
		if ( trans == null )
			trans = objPanel.transform.FindChild(name);
		
		return trans;
	}
    
    public void SetAdvKeyEvent(string strKey, float fVal)
    {
        if (uiKeyAdv == null) return;
        
        float[] parm = new float[1];
        parm[0] = fVal;
        uiKeyAdv.SetMsgKey(strKey, null, parm);
    }
    
    public void SetCubicEvent(string strKey, float fVal)
    {
        if (uiCubic == null) return;
        
        // The event handler sits on the label's parent object, not on the label itself. Without
        // that component the event is dropped.
        FrameUpperMenuLabel obj 
            = uiCubic.transform.parent.GetComponent<FrameUpperMenuLabel>();
            
        if (obj == null) return;
        
        float[] parm = new float[1];
        parm[0] = fVal;
        obj.SetMsgKey(strKey, null, parm);
    }
    
    public void SetGoldEvent(string strKey, float fVal)
    {
        if (uiGold == null) return;

        FrameUpperMenuLabel obj 
            = uiGold.transform.parent.GetComponent<FrameUpperMenuLabel>();
        
        if (obj == null) return;
         
        float[] parm = new float[1];
        parm[0] = fVal;
        obj.SetMsgKey(strKey, null, parm);
    }
    
    /// <summary>
    /// The PVP key widget is left untouched by this and by showKeyDimOnly.
    /// </summary>
    public void showKeyAdvOnly()
    {
        if (uiKeyAdv != null) uiKeyAdv.gameObject.SetActive(true);
        if (uiKeyBoss != null) uiKeyBoss.gameObject.SetActive(false);
        if (uiKeyDim != null) uiKeyDim.gameObject.SetActive(false);
    }
    
    public void showKeyDimOnly()
    {
        if (uiKeyAdv != null) uiKeyAdv.gameObject.SetActive(false);
        if (uiKeyBoss != null) uiKeyBoss.gameObject.SetActive(false);
        if (uiKeyDim != null) uiKeyDim.gameObject.SetActive(true);
    }
	
	public int GetManualHeight()
	{ return manualHeight; }
	
	public GameObject GetPanel()
	{ return objPanel; }
}
