/*
 * Loads localized text and two ban lists from text assets and serves them through static methods.
 * Awake keeps only the first instance alive across scene loads and calls Init once. Init builds a
 * StringsMono, hands it the assets, then loads the string table, the ban words and the ban chats,
 * in that order. StringsData holds the tab-separated parsing and the matching, and StringsMono
 * adds the asset fields and the loading. GetSTR returns the key itself until that data exists,
 * while the ban methods use m_strData directly.
 */
using UnityEngine;
using System.Collections.Generic;
using UtilSys;
using System;

public class Strings : MonoBehaviour
{
    /// <summary>
    /// Static, so it is shared by every Strings component; any instance that wakes after the first
    /// destroys its own GameObject.
    /// </summary>
    private static bool bCreated = false;
	
	/// <summary>
	/// Public so other startup code can check it and call Init when this component's Awake has not
	/// run yet; Init uses it to load only once.
	/// </summary>
	public static bool bInit = false;

	public static StringsMono m_strData;
	public TextAsset[] taList;
	public TextAsset taBanWords;
	public TextAsset taBanChats;

	public Strings() { }
	private static Strings _instance = null;
	public void Awake()
	{
		// Check before set destroy object
		if (true == bCreated)
		{
			Destroy(gameObject);
			return;
		}

        bCreated = true;
        DontDestroyOnLoad(gameObject);

		Init();
    }

	public void Init()
	{
		if (true == bInit)
		{
			return;
		}

		bInit = true;

		// Create Single Info Data
		m_strData = new StringsMono();

		// The assets must be assigned before each load call, because StringsMono reads these
		// fields rather than taking parameters.
		m_strData.taList = taList;
		m_strData.Init();

		m_strData.taBanWords = taBanWords;
		m_strData.LoadBanWord();

		// Ban chats load after the string table because ReplaceBanChat looks up its replacement
		// text through GetSTR.
		m_strData.taBanChats = taBanChats;
		m_strData.LoadBanChat();
	}

	static public string GetSTR(string key)
	{
		if (m_strData == null)
		{
			return key;
		}

		return m_strData.GetSTR(key);
	}

	static public string GetSTR(string key, string param)
	{
		if (m_strData == null)
		{
			return key;
		}

		// Placeholders are literal "_1_" tokens, e.g. a value "Gain _1_ gold" with param "50"
		// gives "Gain 50 gold"; a missing key is returned itself and then replaced the same way.
		return m_strData.GetSTR(key).Replace("_1_", param);
	}

	static public string GetSTR(string key, string param1, string param2)
	{
		if (m_strData == null)
		{
			return key;
		}

		// "_1_" is replaced before "_2_", so any "_2_" inside param1 is replaced by param2 as
		// well.
		return m_strData.GetSTR(key).Replace("_1_", param1).Replace("_2_", param2);
	}

	public static bool IsBanWord(string strVal)
	{
		return m_strData.IsBanWord( strVal );
	}

    public static bool IsBanChat(string strVal)
	{
		return m_strData.IsBanChat( strVal );
	}

	public static void ReplaceBanChat(ref string strVal)
	{
		m_strData.ReplaceBanChat( ref strVal );
	}

    #region singleton
    /// <summary>
    /// Singleton
    /// </summary>
    public static Strings single
    {
        get
        {
            if (_instance == null)
            {
                // The scene lookup result is cached in _instance; when no Strings exists this logs
                // and returns null on every call until one is found.
                _instance = FindObjectOfType(typeof(Strings)) as Strings;
                if (!_instance)
                {
                    Debug.LogError("Can not found object 'Strings unity'");
                    return null;
                }
            }
            return _instance;
        }
    }
    #endregion
}

public class StringsData
{
	protected Dictionary<string, string>	m_dicData		= new Dictionary<string, string>();
	
	protected List<string>				m_listBanWord	= new List<string>();
	protected List<string>				m_listBanChat	= new List<string>();
	
	
	public StringsData()
	{
		
	}
	
	public string GetSTR( string key )
	{
		// A null or empty key gives an empty string, unlike an unknown key, which gives the key
		// back.
		if( string.IsNullOrEmpty( key ) )
		{
			return string.Empty;
		}
		
		string data = key;				
		
		// An unknown key logs a warning and shows the key itself, so missing entries stay visible
		// in the UI.
		if( false == m_dicData.TryGetValue( key, out data ) )
		{
			Debug.LogWarning("Cannot found string. ["+ key +"]");
			return key;
		}
		
		return data;
	}
	public virtual void Init()
	{
		m_dicData = new Dictionary<string, string>();
		m_dicData.Clear();
	}
	
	protected bool AddData ( string strAll )
	{
		// Each row is "key<TAB>value"; columns after the second are ignored, and all rows from all
		// files go into the same dictionary.
		string[]	strRcds = strAll.Split('\n');
		if (strRcds.Length == 0)
		{
			Debug.LogError("Nothing to load. File has 0 rows.");
			return false;
		}
		
		bool	bError	= false;

		int nLineCount = 0;
		foreach (string strRcd in strRcds)
		{
			// Check Line Fast
			if (strRcd == string.Empty)	break;
			
			string[]	strRecord = strRcd.Split('\t');
			// A short row only sets bError; the next well-formed row then returns false before it
			// is added. For rows A ok, B short, C ok, only A is loaded.
			if (strRecord.Length < 2)
			{
				Debug.LogWarning("records have invalid length!! " + strRecord[0] + "\nline count " + nLineCount);
				bError = true;
			}
			else
			{
				// Strips the '\r' left by CRLF line endings, and only from the value.
				if (strRecord[1].Length > 0 && strRecord[1][strRecord[1].Length - 1] == '\r')
					JUtil.RemoveLast(ref strRecord[1]);
				
				if (m_dicData == null)
				{
					m_dicData = new Dictionary<string, string>();
				}
				
				// A repeated key, within one file or across files, stops this file at once; rows
				// added earlier stay in the dictionary.
				if (m_dicData.ContainsKey(strRecord[0]))
				{
					Debug.LogWarning("Duplicated Key String was used! " + strRecord[0]);
					return false;
				}

				// Turns the text sequence backslash, backslash, r inside a value into a real
				// newline.
				strRecord[1] = strRecord[1].Replace("\\\\r", "\n");

				// A value wrapped in double quotes loses them, e.g. "Hi" in quotes becomes Hi; a
				// lone quote character is kept because the length must exceed one.
				if (strRecord[1].Length > 1 && strRecord[1][0] == '"' && strRecord[1][strRecord[1].Length - 1] == '"')
				{
					strRecord[1] = strRecord[1].Substring(1, strRecord[1].Length - 2);
				}

				if (bError)
				{
					Debug.LogError("records have invalid length!! " + strRecord[0] + "\nline count " + nLineCount);
					return false;
				}

				m_dicData.Add(strRecord[0], strRecord[1]);
				// Counts accepted rows only, so the "line count" in the log messages is not the
				// file line number.
				nLineCount++;
			}
		}

		return true;
    }
	
	protected bool AddBanStrings( string strAll, bool bIsChat )
	{
		// Each line is one ban entry, added to the chat list or the word list as bIsChat selects.
		string[]	strRcds = strAll.Split('\n');
		if (strRcds.Length == 0)
		{
			Debug.LogError("Nothing to load. BanWordList has 0 rows.");
			return false;
		}

		// Check Line Fast
		for(int i = 0; i < strRcds.Length; i++)
		{
			if (strRcds[i] == string.Empty)		break;

			if( strRcds[i][strRcds[i].Length - 1] == '\r' )
				JUtil.RemoveLast( ref strRcds[i] );

			// Checked again after stripping, so a line holding only "\r" also ends the list; this
			// keeps empty entries out of the lists.
			if (strRcds[i] == string.Empty)		break;

			if( bIsChat )
			{
				m_listBanChat.Add( strRcds[i] );	
			}
			else
			{
				m_listBanWord.Add( strRcds[i] );				
			}
		}
		return true;
    }
	
	/// <summary>
	/// Substring test: each ban word is compared against strValue starting at every position i, so
	/// "sobad" matches "bad" at i = 2. string.Compare here uses the current culture. An empty
	/// strValue never matches.
	/// </summary>
	public bool IsBanWord( string strValue )
	{
		foreach( string strTmp in m_listBanWord )
		{
			for( int i = 0; i < strValue.Length; i++)
			{
				if (0== string.Compare( strValue, i, strTmp, 0, strTmp.Length ) )
				{
					return true;
				}
			}		
		}		
		return false;
    }
    
	public bool IsBanChat( string strValue )
	{
		// Same culture-based substring scan as IsBanWord, over the chat list.
		foreach( string strTmp in m_listBanChat )
		{
			for( int i = 0; i < strValue.Length; i++)
			{
				if (0== string.Compare( strValue, i, strTmp, 0, strTmp.Length ) )
				{
					return true;
				}
			}		
		}		
		return false;
	}
	
	
	public void ReplaceBanChat( ref string strValue )
	{
		foreach( string strTmp in m_listBanChat )
		{
			// Each ban chat entry is replaced in turn with the text under key "UI0693"; if that
			// key is missing, the key text itself is inserted.
			strValue = strValue.Replace( strTmp, GetSTR( "UI0693" ) );
		}		
    }
}

public class StringsMono : StringsData
{
	public TextAsset[]	taList;
	public TextAsset	taBanWords;
	public TextAsset	taBanChats;
	
	public StringsMono()
	{
		
	}

	/// <summary>
	/// Rebuilds the dictionary and loads taList in order. A null asset stops loading of all later
	/// assets, while a failed AddData only logs and moves to the next asset.
	/// </summary>
	public override void Init()
	{
		m_dicData = new Dictionary<string, string>();
		m_dicData.Clear();
		
		for (int i = 0; i < taList.Length ; i++)
		{
			string		strAll		= string.Empty;
			TextAsset	taString	= taList[i];
			
			if ( taString == null)
			{
				Debug.LogError("Nothing to load. Asset may empty.");
				return;
            }
			
			strAll = taString.text;
			
			if (false == AddData(strAll))
			{
				Debug.LogError("Failed to Add Str " + i + "(" + taString.name + ")");
				continue;
			}
		}	
		
		Debug.Log( m_dicData.Count + " String is loaded");		
	}
	
	public void LoadBanWord()
	{
		// A fresh list, so calling this again does not duplicate entries.
		m_listBanWord = new List<string>();
		m_listBanWord.Clear();
		
		if( taBanWords == null)
		{
			Debug.LogError("BanWords Text Asset is null.");
			return;
        }
        
		string		strAll		= taBanWords.text;
		
		if (!AddBanStrings(strAll, false))
		{
			Debug.LogError("Failed to Load Ban words Str!");
			return;
		}
		
		Debug.Log( m_listBanWord.Count + " Ban Words are loaded.");
    }

    public void LoadBanChat()
	{
		// Reset before loading, so a missing asset leaves an empty chat list rather than old
		// entries.
		m_listBanChat = new List<string>();
		m_listBanChat.Clear();
		
		if( taBanChats == null )
		{
			Debug.LogError("BanWords Text Asset is null.");
			return;
		}
		
		string		strAll		= taBanChats.text;
		
		if (!AddBanStrings(strAll, true))
		{
			Debug.LogError("Failed to Load Ban chats Str!");
			return;
		}
		
		Debug.Log( m_listBanChat.Count + " Ban Chats are loaded.");
    }
    
}
