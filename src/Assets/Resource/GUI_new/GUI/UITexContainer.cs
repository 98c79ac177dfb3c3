/*
 * Holds the game's textures and shader pairs on one object that survives scene loads, and looks
 * textures up by name. Awake indexes every texture in the inspector arrays into one dictionary
 * keyed by lower-cased name, so GetTex and isExist match names regardless of case. ShaderReplace
 * swaps high-quality shaders for low ones when the quality option is off. Callers reach the object
 * through the static single property.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ContainerSys
{
	public class UITexContainer : MonoBehaviour
	{
		private static UITexContainer _instance = null;

		/// <summary>
		/// Static, so it stays set across scene loads; it marks that the persistent instance
		/// already exists.
		/// </summary>
		private static bool created = false;
		
		public static UITexContainer single
		{
			get
			{
				// Found lazily on first access, because Awake never assigns _instance; a null
				// return with a logged error means no instance is in the scene.
				if( _instance == null)
				{
					_instance = (UITexContainer)GameObject.FindObjectOfType(typeof(UITexContainer));
					if( _instance == null)
					{
						Debug.LogError("Can not found object 'UITexContainer'");
						return null;
					}
				}

				return _instance;
			}
		}

		public Texture[] texPortrait;
		public Texture[] texSkillIcon;
		public Texture[] texItemIcon;
		public Texture[] texAchieveIcon;
		public Texture[] texEmotion;
		public Texture[] texBackground;
		public Texture[] texStart;
		public Texture[] texMonster;
		public Texture[] texGUITalk;
		public Texture[] texPVP;
		public Texture[] texGuild;
		public Texture[] texEnergy;
		public Texture[] texEtc;

		Dictionary<string, Texture> dicTex = new Dictionary<string, Texture>();
		
		// Shader
		public Shader	shaderGrey;
		
		/// <summary>
		/// Parallel to shaderLow: shaderHigh[i] is replaced by shaderLow[i].
		/// </summary>
		public Shader[]	shaderHigh;
		public Shader[]	shaderLow;
		
		void Awake()
		{
			if (created)
			{
				// A later copy, such as one from loading a scene that contains this object again,
				// removes itself so only the first stays.
				Destroy(gameObject);
				return;
			}
			
			created = true;
			DontDestroyOnLoad(gameObject);

			for( int i = 0; i < texPortrait.Length; ++i)
			{
				// All the arrays share one dictionary, so two textures with the same lower-cased
				// name, even in different arrays, make Add throw.
				dicTex.Add(texPortrait[i].name.ToLower(), texPortrait[i]);
			}

			for( int i = 0; i < texSkillIcon.Length; ++i)
			{
				dicTex.Add(texSkillIcon[i].name.ToLower(), texSkillIcon[i]);
			}

			for( int i = 0; i < texItemIcon.Length; ++i)
			{
				dicTex.Add(texItemIcon[i].name.ToLower(), texItemIcon[i]);
			}

			for (int i = 0; i < texAchieveIcon.Length; ++i)
			{
				dicTex.Add(texAchieveIcon[i].name.ToLower(), texAchieveIcon[i]);
			}

			for( int i = 0; i < texEmotion.Length; ++i)
			{
				dicTex.Add(texEmotion[i].name.ToLower(), texEmotion[i]);
			}
	
			for( int i = 0; i < texBackground.Length; ++i)
			{
				dicTex.Add(texBackground[i].name.ToLower(), texBackground[i]);
			}

			for( int i = 0; i < texStart.Length; ++i)
			{
				dicTex.Add(texStart[i].name.ToLower(), texStart[i]);
			}

			for( int i = 0; i < texMonster.Length; ++i)
			{
				dicTex.Add(texMonster[i].name.ToLower(), texMonster[i]);
			}

			for( int i = 0; i < texGUITalk.Length; ++i)
			{
				dicTex.Add(texGUITalk[i].name.ToLower(), texGUITalk[i]);
			}

			for( int i = 0; i < texPVP.Length; ++i)
			{
				dicTex.Add(texPVP[i].name.ToLower(), texPVP[i]);
			}

			for( int i = 0; i < texGuild.Length; ++i)
			{
				dicTex.Add(texGuild[i].name.ToLower(), texGuild[i]);
			}

			for( int i = 0; i < texEnergy.Length; ++i)
			{
				dicTex.Add(texEnergy[i].name.ToLower(), texEnergy[i]);
			}

			for( int i = 0; i < texEtc.Length; ++i)
			{
				dicTex.Add(texEtc[i].name.ToLower(), texEtc[i]);
			}
		}

		public bool isExist(string str)
		{
			return dicTex.ContainsKey(str.ToLower());
		}

		public Texture GetTex(string str)
		{
			Texture tex;
			if (dicTex.TryGetValue(str.ToLower(), out tex))
			{
				return tex;
			}

			Debug.LogError("can not found tex '" + str.ToLower() + "'");
			return null;
		}

		public Shader ShaderReplace(Shader shader)
		{
			if( Any.options[(int)Any.OptName.HighQuality].on == false)
			{
				for (int i = 0; i < shaderHigh.Length; ++i)
				{
					if (shaderHigh[i] == shader)
					{
						return shaderLow[i];
					}
				}
			}
			
			return shader;
		}
	}
}
