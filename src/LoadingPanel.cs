/*
 * Shows a full-screen loading overlay while a scene loads additively, a scene unloads, or a fixed
 * delay passes, then runs an optional callback and hides the overlay. One shared instance builds
 * its FairyGUI component on the first Show, which also attaches the MonoComponent that runs the
 * coroutines. The name of the one additively loaded scene is kept in loadname, and LoadScene
 * unloads the previous scene before loading the next. Each Show(true) picks a hero animation,
 * name, description and tip to display, and raises the saved load count. GameManager's skiploading
 * flag removes the waits and makes scene loading synchronous.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using FairyGUI;
using UnityEngine;
using System.Security.Cryptography;
using System.Linq;
using LitJson;
using Spine.Unity;
using DarkTonic.MasterAudio;
using DG.Tweening;
using UnityEngine.SceneManagement;
using UnityEngine.Events;



public class LoadingPanel : GPanelBase {
	/// <summary>
	/// Set in Init; every public entry calls Show(true) first, so it exists before a coroutine
	/// starts.
	/// </summary>
	private MonoComponent mono;
	private static LoadingPanel _instance;

	public List<int> loadingTipIndex = new List<int>();
	public List<int> loadingHeroIndex = new List<int>();
	private float loadingSpeed = 2.0f;

	/// <summary>
	/// Name of the scene currently loaded additively; empty means none is loaded.
	/// </summary>
	string loadname = string.Empty;
	public LoadingPanel () {
	}
	public static LoadingPanel GetInstance() {
		if (_instance == null) {
			_instance = new LoadingPanel();
		}
		return _instance;
	}
	public override void Init (GComponent c) {
		base.Init(c);
		mono = c.displayObject.gameObject.AddComponent<MonoComponent>();
		ControlUITVG control = c.displayObject.gameObject.AddComponent<ControlUITVG>();
	}
	public void LoadScene(string sn, UnityAction action = null) {
		// When no scene is loaded, unused assets are freed and garbage is collected instead, with
		// collection skipped under skiploading.
		if (loadname != string.Empty) {
			SceneManager.UnloadScene(loadname);
			loadname = string.Empty;
		}
		else {
			Resources.UnloadUnusedAssets();
			if (!GameManager.GetInstance().skiploading) {
				System.GC.Collect();
			}
		}
		loadname = sn;
		Show(true);
		mono.StartCoroutine (AsyncLoading (action));
	}
	public void LoadingFake(UnityAction action = null) {
		Show(true);
		mono.StartCoroutine (Loading (action));
	}
	/// <summary>
	/// When no scene is loaded this does nothing, and the callback is never invoked.
	/// </summary>
	public void UnloadScene(UnityAction action = null) {
		if (loadname != string.Empty) {
			SceneManager.UnloadScene(loadname);
			loadname = string.Empty;
			Resources.UnloadUnusedAssets();
			if (!GameManager.GetInstance().skiploading) {
				System.GC.Collect();
			}
			Show(true);
			mono.StartCoroutine (Loading (action));
		}
	}
	IEnumerator Loading(UnityAction action = null) {
		if (GameManager.GetInstance().skiploading) {

		} else {
			yield return new WaitForSeconds (5);
		}
		if (action != null) {
			action.Invoke ();
		}
		Show (false);
	}
	IEnumerator AsyncLoading(UnityAction action = null) {

		if (GameManager.GetInstance ().skiploading) {
			SceneManager.LoadScene (loadname, LoadSceneMode.Additive);
		} else {
			AsyncOperation operation = SceneManager.LoadSceneAsync (loadname, LoadSceneMode.Additive);
			// Activation is held back so the overlay stays up for at least 4.5 seconds.
			operation.allowSceneActivation = false;
			yield return new WaitForSeconds (4.5f);
			while (true) {
				float targetvalue = operation.progress * 100;
				// Unity stops reporting progress at 0.9 while activation is held, so 0.9 gives 90,
				// which is treated as 100 and lets activation proceed.
				if (targetvalue >= 90) {
					targetvalue = 100;
				}
				if (targetvalue != 100) {
					yield return new WaitForFixedUpdate ();
				} else {
					operation.allowSceneActivation = true;
					break;
				}
			}
		}
		yield return new WaitForSeconds (0.5f);
		
		if (action != null) {
			action.Invoke ();
		}
		Show (false);
	}
	private void Refresh() {
		// Refills the pool with every hero id once it is empty.
		if (loadingHeroIndex.Count == 0) {
			foreach (HeroInfo info in GameManager.GetInstance ().localdata.herolist) {
				loadingHeroIndex.Add (info.id);
			}
		}
		int rand = UnityEngine.Random.Range(4,loadingHeroIndex.Count);
		int randid = loadingHeroIndex [rand];
		loadingHeroIndex.Remove(rand);
		int lc = 0;
		JsonData local = JsonMapper.ToObject(GameManager.GetInstance().savedata.account.action);
		if (local.Keys.Contains("Load")) {
			lc = int.Parse(local["Load"].ToString());
		}
		// The first four loads show heroes 1 to 4 in order; a stored Load count of 2 gives randid
		// 3.
		if (lc < 4) {
			randid = lc + 1;
		}

		GameManager.GetInstance().savedata.AddLoadCount(1);

		// The skeleton child is wrapped into the "hero" graph before the instantiated root is
		// destroyed.
		GameObject herobj = GameObject.Instantiate(Resources.Load ("hylm/hero0" + randid)) as GameObject;
		SkeletonAnimation spine = herobj.transform.FindChild ("skeleton").GetComponent<SkeletonAnimation> ();
		spine.transform.localScale =new Vector3(100,100,100);
		spine.state.SetAnimation (0, "run", true);
		GoWrapper wrapper = new GoWrapper(spine.gameObject);
		gcom.GetChild("hero").asGraph.SetNativeObject(wrapper);
		GameObject.Destroy(herobj);
		gcom.GetChild("heroDes").asTextField.text = GameManager.GetInstance ().localdata.herolist [randid - 1].note;
		gcom.GetChild("heroName").asTextField.text = GameManager.GetInstance().localdata.herolist[randid - 1].name;
		gcom.GetChild("tips").asTextField.text = "[color=#F0E0B6,#F0B63A]Tip: " + GameManager.GetInstance().localdata.GetTips() + "[/color]";

	}
	public override void Show(bool b) {
		
		if (gcom == null) {
			// Sorting order 501 keeps the overlay above other UI.
			GComponent c = UIPackage.CreateObject ("Lib", "LoadingPanel").asCom;
			GRoot.inst.AddChild (c);
			c.sortingOrder = 501;
			Init (c);
			c.fairyBatching = true;
			c.MakeFullScreen ();
		}
		
		// Showing switches the UI, pauses background music and fills in the hero and tip; hiding
		// only defers to the base class.
		if (b) {
			UIControlG.GetInstance().changeUIImmediatly(transform.gameObject);
			AudioManager.GetInstance().PauseBGM();
			Refresh();
		} else {
			
		}
		base.Show (b);
	}
}
