/*
 * Lists story titles, revealing those of unlocked scenarios and giving them a red text colour. A
 * static instance backs IsOpen, and the panel refreshes when a scenario opens and shows itself
 * only on the Story page.
 */
using UnityEngine;
using UnityEngine.UI;

public class Stories : MonoBehaviour {

	[SerializeField]
	private GameObject[] mList;
	
	[SerializeField]
	private string[] mTitles;

	private static Stories _instance;

	/// <summary>
	/// Whether the stories panel is open.
	/// </summary>
	public static bool IsOpen {
		get { return _instance != null && _instance.gameObject.activeInHierarchy; }
	}
	
	void Start () {
		_instance = this;
		MainSystem.OnOpenScenario += delegate {
			reflesh();
		};
		// Shown on the Story page only.
		MainSystem.OnChangePageMode += delegate (MainSystem.PageMode mode) {
			gameObject.SetActive (mode == MainSystem.PageMode.Story);
		};

		reflesh ();
	}
	
	void Update () {
	
	}

	public void reflesh () {
		// ScenarioNo 2 or 3 gives 1, and 4 or more subtracts 2 (5 → 3 titles). Values of 1 or less
		// stay as they are.
		int count = MainData.ScenarioNo;

		if (1 < count) {
			if(count<=3){
				count = 1;
			}else{
				count -= 2;
			}
			
		}
	
		for (int i = 0; i < mList.Length; i++) {
			string name = "？？？";
			// Any clear reveals every title. mTitles must be at least as long as mList, and hidden
			// entries get the placeholder.
			if (i < count || 1 <= MainData.ClearNum) {
				name = mTitles [i];
				mList [i].GetComponentsInChildren<Text> (true) [0].color = new Color (168.0f / 0xFF, 43.0f / 0xFF, 30.0f / 0xFF);
			}
			mList [i].GetComponentsInChildren<Text> (true) [0].text = name;
		}
		
		
	}
}
