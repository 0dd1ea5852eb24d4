/*
 * Keeps a fixed list of 50 item rows under this object and shows which items have been collected.
 * Start hooks MainSystem.OnChangePageMode so the list is active only on the Item page and is
 * rebuilt each time that page opens. reflesh creates the rows from the _ListItem template the
 * first time and reuses them afterwards. For each item whose count in MainData.DropItemNum is
 * above zero, it reads the name from the AdvEngine parameters and recolours the row; the other
 * rows show a placeholder. The AddItem overloads fill a single row directly and rely on reflesh
 * having run first.
 */
using UnityEngine;
using UnityEngine.UI;
using Utage;

public class FieldItemList : MonoBehaviour {

    [SerializeField]
    GameObject _ListItem;
    
    /// <summary>
    /// Row slots indexed 0–49; slot i shows item key "item" + (i+1), so slot 0 shows item001.
    /// </summary>
    GameObject[] _Items = new GameObject[50];
	AdvEngine mAdvEngine;

    void Start()
    {
        // Shown on the Items page only, refreshed as it opens so a newly found item appears.
        MainSystem.OnChangePageMode += (MainSystem.PageMode mode) =>
        {
            gameObject.SetActive(mode == MainSystem.PageMode.Item);
            if (mode == MainSystem.PageMode.Item) reflesh();
        };
        reflesh();
    }
	
	void Update () {
	
	}

    /// <summary>
    /// リスト更新
    /// </summary>
    public void reflesh()
    {
		// The AdvEngine is looked up again on every refresh; AddItem(int, int) uses this cached
		// reference, so it needs reflesh to have run at least once.
		mAdvEngine = GameObject.Find ("AdvEngine").GetComponentInChildren<AdvEngine> ();
        for(int i=0; i<50; i++)
        {
            GameObject item = _Items[i];

            // Rows are instantiated only once and reused by later refreshes; SetParent keeps world
            // scale by default, so the local scale is reset to 1 to match the parent.
            if (_Items[i] == null)
            {
                item = Instantiate<GameObject>(_ListItem);
                item.transform.SetParent(this.transform);
                item.transform.localScale = new Vector3(1, 1, 1);
            }

			// "D3" zero-pads to three digits: i = 4 gives "005", so the key becomes "item005".
			string item_no = (i+1).ToString ("D3");
			string item_name = "？？？";

			if (null != MainData.DropItemNum) {
				if (MainData.DropItemNum.ContainsKey ("item" + (i + 1).ToString ("D3"))) {
					if (0 < MainData.GetDropItemNum (i + 1)) {
						item_name = mAdvEngine.Param.GetParameter ("item" + item_no).ToString ();
						// Unity Color takes components from 0 to 1, so the 0–255 values are
						// divided by 255.
						item.GetComponentsInChildren<Text> (true) [0].color = new Color (168.0f / 255.0f, 43.0f / 255.0f, 30.0f / 255.0f);
						// The sprite index is the zero-based slot, not the item number: slot 0
						// (item001) uses "Item_0".
						item.GetComponentsInChildren<Image> (true) [0].sprite = BaseMonoBehaviour.GetSprite ("SpriteSheet/sprite_sheet_b", "Item_" + i);
						item.GetComponentsInChildren<Image> (true) [0].color = new Color (1, 1, 1);
					}
				}
			}
			// The true argument includes inactive children, and [0] takes the first Text found.
			item.GetComponentsInChildren<Text> (true) [0].text = item_name;

            _Items[i] = item;
        }
    }


    /// <summary>
    /// index is zero-based like the slots; this overload takes the name from the AdvEngine
    /// parameters and the sprite from "Item" instead of the sprite sheet used by reflesh.
    /// </summary>
    public void AddItem(int index, int num)
    {
		string item_no = (index+1).ToString ("D3");
		string item_name = "？？？";
		item_name = mAdvEngine.Param.GetParameter ("item" + item_no).ToString ();
		_Items[index].GetComponentInChildren<Text>().text = item_name;
		_Items[index].GetComponentInChildren<Image>().sprite = BaseMonoBehaviour.GetSprite("Item", "Item_" + index.ToString ());
		_Items[index].GetComponentInChildren<Image>().color = new Color(1, 1, 1);
    }
    
    /// <summary>
    /// シナリオでしか使わない予定
    /// </summary>
    /// <param name="index"></param>
    /// <param name="name"></param>
    public void AddItem(int index, string name )
    {
		// Unlike the other overload, this one uses the caller's name as is and does not need the
		// AdvEngine.
		_Items[index].GetComponentsInChildren<Text> (true) [0].text = name;
		_Items[index].GetComponentInChildren<Image>().sprite = BaseMonoBehaviour.GetSprite("Item", "Item_" + index.ToString ());
        _Items[index].GetComponentInChildren<Image>().color = new Color(1, 1, 1);
    }

}
