/*
 * Runs the click page's field. Creatures spawn at random screen edges. Tapping one kills it and
 * drops ten liquid objects, each adding one to MainData.PaguNum, and every 100 of that count
 * becomes one dash stock. Two buttons start a five-second sacrifice mode that draws creatures to
 * the sacrifice target: the real one is gated by MainData.NextSacrificeTime and moves it to the
 * next six-hour boundary, and the fake one spends a stock item. The lists, mode flag and timers
 * are static, so all instances share them.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class ClickField : MonoBehaviour {
    //--------------------------------------------------------------------------
    #region [フィールド]

    [SerializeField]
    private Button _ButtonSacrifice;

    [SerializeField]
    private Button _ButtonSacrificeFake;

    [SerializeField]
    private Button _ButtonMovie;

    [SerializeField]
    private Button _ButtonPurchase;

    [SerializeField]
    private GameObject _PanelDashBadge;

    [SerializeField]
    private GameObject _PanelSacrificeFakeBadge;

    [SerializeField]
    private Text _TextDashBadge;

    [SerializeField]
    private Text _TextSacrificeFakeBadge;

    [SerializeField]
    private GameObject _PanelFooterButtons;

    [SerializeField]
    private GameObject _pagu;

    [SerializeField]
    private GameObject _liquid;

    [SerializeField]
    private GameObject _sacrifice;

    [SerializeField]
    private GameObject _sacrificeFake;

    [SerializeField]
    private GameObject _background;

    #endregion


    //--------------------------------------------------------------------------
    #region [プロパティ]

    /// <summary>
    /// 生贄を捧げることが出来るかどうか
    /// </summary>
    private static bool _canSacrifice = false;
    public static bool CanSacrifice {
        get {
            return _canSacrifice;
        }
        set {
            _canSacrifice = value;
        }
    }

    /// <summary>
    /// Shared across instances; entries turn null once their creature is destroyed, so readers
    /// sweep them out with refleshPagusList before use.
    /// </summary>
    private static List<GameObject> _clickPagus = new List<GameObject>();
    public static List<GameObject> ClickPagus {
        get {
            return _clickPagus;
        }
    }

    /// <summary>
    /// Raised on each kill in onClickUpClickField; the start event fires only for the real
    /// sacrifice, while the end event fires after both kinds.
    /// </summary>
    public delegate void DeOnPaguDeth();
    public static DeOnPaguDeth OnPaguDeth;

    public delegate void DeOnStartSacrifice();
    public static DeOnStartSacrifice OnStartSacrifice;

    public delegate void DeOnEndSacrifice();
    public static DeOnEndSacrifice OnEndSacrifice;

    /// <summary>
    /// Meant to hold one visible liquid per unit of MainData.PaguNum; the page-change handler tops
    /// it up and Update trims it from the front.
    /// </summary>
    private static List<GameObject> _liquids = new List<GameObject>();
    public static List<GameObject> Liquids {
        get {
            return _liquids;
        }
    }

    private static bool _isSacrificeMode = false;
    public static bool IsSacrificeMode {
        get {
            return _isSacrificeMode;
        }
    }

    /// <summary>
    /// Seconds spent in the current sacrifice mode; Update ends the mode once this passes 5.
    /// </summary>
    private static float _sacrificeTime = 0.0f;

    /// <summary>
    /// Keeps growing while five creatures exist, so a spawn check happens on the first frame a slot
    /// frees up.
    /// </summary>
    private static float _clickPagusTimer = 0.0f;

    #endregion


    //--------------------------------------------------------------------------
    #region [ライフサイクルイベント]

    void Start()
    {
        _ButtonSacrifice.onClick.AddListener(() => {
            // A real sacrifice needs no open scenario window, no running sacrifice, tutorial past
            // step 3, the click page, touch enabled and the scheduled time reached.
            if (!MainSystem.IsShowScenarioWindow && !_isSacrificeMode && MainData.TutorialNo > 3 &&
                       MainSystem.CurrentPageMode == MainSystem.PageMode.Click && MainSystem.IsPaguTouch &&
                       MainData.NextSacrificeTime <= System.DateTime.Now)
            {
                if (OnStartSacrifice != null) { OnStartSacrifice(); }

                // 生贄エフェクト生成
                Instantiate(_sacrifice);

                // 生贄モードにする
                _isSacrificeMode = true;
                _sacrificeTime = 0.0f;

                MainData.SacrificeNum += 1;

                // プレイヤー集める
                refleshPagusList();
                // Only creatures not already sacrificing get a new target, so a repeated gather
                // does not reset their path.
                foreach (GameObject obj in _clickPagus)
                {

                    Pagu p = obj.GetComponent<Pagu>();
                    if (p.CurrentState != Pagu.State.Sacrifice)
                    {
                        p.CurrentState = Pagu.State.Sacrifice;
                        p.setSacrificeTarget();
                    }
                }

                // 次の捧げ物設定
                int year = System.DateTime.Now.Year;
                int month = System.DateTime.Now.Month;
                int day = System.DateTime.Now.Day;
                int hour = System.DateTime.Now.Hour;
                // Rounds the current hour down to a six-hour block and adds six hours. Example: at
                // 14:20 the hour is 14, so 12:00 plus 6 gives 18:00 today; at 19:05, 18:00 plus 6
                // gives midnight of the next day.
                if (hour >= 18) {
                    MainData.NextSacrificeTime = System.DateTime.Parse(year + "/" + month + "/" + day + " " + "18:00:00").AddHours(6);
                }
                else if (hour >= 12) {
                    MainData.NextSacrificeTime = System.DateTime.Parse(year + "/" + month + "/" + day + " " + "12:00:00").AddHours(6);
                }
                else if (hour >= 6) {
                    MainData.NextSacrificeTime = System.DateTime.Parse(year + "/" + month + "/" + day + " " + "06:00:00").AddHours(6);
                }
                else if (hour >= 0) {
                    MainData.NextSacrificeTime = System.DateTime.Parse(year + "/" + month + "/" + day + " " + "00:00:00").AddHours(6);
                }

                // Runs after the new time is set, so the real button hides until that time comes.
                reflesh();

                /* データ保存 */
                MainData.SaveData();
            }
        });

        // The fake sacrifice needs tutorial past step 4 and at least one stocked item; it leaves
        // SacrificeNum and the schedule untouched.
        _ButtonSacrificeFake.onClick.AddListener(() => {
            if (!MainSystem.IsShowScenarioWindow && !_isSacrificeMode && MainData.TutorialNo > 4 &&
                        MainSystem.CurrentPageMode == MainSystem.PageMode.Click && MainSystem.IsPaguTouch &&
                        MainData.SacrificeFakeStockNum > 0) {
                MainData.SacrificeFakeStockNum -= 1;
                // 生贄エフェクト生成
                Instantiate(_sacrificeFake);

                // 生贄モードにする
                _isSacrificeMode = true;
                _sacrificeTime = 0.0f;

                // プレイヤー集める
                refleshPagusList();
                foreach (GameObject obj in _clickPagus) {

                    Pagu p = obj.GetComponent<Pagu>();
                    if (p.CurrentState != Pagu.State.Sacrifice) {
                        p.CurrentState = Pagu.State.Sacrifice;
                        p.setSacrificeTarget();
                    }
                }

                reflesh();

                /* データ保存 */
                MainData.SaveData();
            }
        });

        _ButtonMovie.onClick.AddListener(() => {
            MainSystem.OnOpenDialogUnityAds(MainSystem.RewardType.Sacrifice);
        });

        _ButtonPurchase.onClick.AddListener(() => {
            // Raises the page event directly, so this object's own handler also receives
            // PurchaseDoll and hides the field.
            MainSystem.OnChangePageMode(MainSystem.PageMode.PurchaseDoll);
        });

        // ページが変わったときにイベントを受け取る
        MainSystem.OnChangePageMode += 
            delegate (MainSystem.PageMode mode)
            {
                // Click shows the field on a dark grey camera background; every other page hides
                // the field, its buttons and the badge panel on black.
                switch (mode)
                {
                    case MainSystem.PageMode.Click:
                        GameObject.Find("Main Camera").GetComponent<Camera>().backgroundColor = new Color(50f / 255f, 50f / 255f, 50f / 255f);
                        this.gameObject.SetActive(true);
                        

                        // リキッド追加
                        if (_liquids.Count < MainData.PaguNum)
                        {
                            Debug.Log(_liquids.Count);
                            Debug.Log(MainData.PaguNum);
                            // Passes false so the top-up only rebuilds visuals for a count already
                            // stored in MainData.PaguNum, without adding to it.
                            StartCoroutine(createLiquids(MainData.PaguNum - _liquids.Count, false));
                        }
                        _PanelDashBadge.transform.SetParent(_PanelFooterButtons.transform);
                        (_PanelDashBadge.transform as RectTransform).anchoredPosition = new Vector2(135.0f, 15.0f);
                        

                        // 「クリック」の時のみフィールドの背景表示
                        _background.SetActive(true);

                        // Early in the tutorial, fewer than three creatures triggers three more,
                        // so two existing ones become five.
                        if (MainData.TutorialNo < 3 && _clickPagus.Count < 3)
                        {
                            for (int i = 0; i < 3; i++)
                            {
                                createClickPagus();
                            }
                        }

                        reflesh();

                        break;
                    default:
                        GameObject.Find("Main Camera").GetComponent<Camera>().backgroundColor = new Color(0f, 0f, 0f);
                        this.gameObject.SetActive(false);

                        _ButtonMovie.gameObject.SetActive(false);
                        _ButtonSacrifice.gameObject.SetActive(false);
                        _ButtonSacrificeFake.gameObject.SetActive(false);
                        _ButtonPurchase.gameObject.SetActive(false);
                        _PanelSacrificeFakeBadge.SetActive(false);

                        // 「クリック」の時のみフィールドの背景表示
                        _background.SetActive(false);

                        // Only Item and Story move the dash badge; other pages leave it where it
                        // was.
                        switch (mode)
                        {
                            // ルーレットへ行くとき
                            case MainSystem.PageMode.Item:
                            case MainSystem.PageMode.Story:
                                _PanelDashBadge.transform.SetParent(_PanelFooterButtons.transform);
                                (_PanelDashBadge.transform as RectTransform).anchoredPosition = new Vector2(145.0f, 0f);
                                break;
                        }
                        break;
                }
            };

        // A finished movie or tutorial step can change what reflesh shows, so both re-run it.
        MainSystem.OnFinishMovie += delegate ()
        {
            reflesh();
        };

        MainSystem.OnFinishTutorial += delegate(int no)
        {
            reflesh();
        };

        reflesh();

    }


    /// <summary>
    /// Spawning, sacrifice timing, dash conversion and touch run only on the click page; the liquid
    /// trim and list sweep run on every page.
    /// </summary>
    void Update()
    {
        switch (MainSystem.CurrentPageMode)
        {
            // クリックページの時だけ更新
            case MainSystem.PageMode.Click:
                {
                    createClickPagusRandum();

                    // 生贄モードの時は5秒間待機してから元に戻す
                    if (_isSacrificeMode)
                    {
                        // Example: at 30 frames a second, about 150 frames pass before the total
                        // exceeds 5.
                        _sacrificeTime += Time.deltaTime;
                        if (_sacrificeTime > 5.0f)
                        {
                            if (OnEndSacrifice != null) { OnEndSacrifice(); }

                            _isSacrificeMode = false;
                            _sacrificeTime = 0.0f;

                            // プレイヤーを元に戻す
                            refleshPagusList();
                            for (int pagus = 0; pagus < _clickPagus.Count; pagus++)
                            {
                                // Creatures still in Sacrifice are sent back to random wandering
                                // when the mode ends.
                                Pagu p = _clickPagus[pagus].GetComponent<Pagu>();
                                if (p.CurrentState == Pagu.State.Sacrifice)
                                {
                                    if (p.CurrentState != Pagu.State.Deth)
                                    {
                                        p.CurrentState = Pagu.State.Move;
                                        p.setRandomTarget();
                                    }
                                }
                            }

                            reflesh();
                        }

                        // Walks by index and steps back after each removal so the entry shifted
                        // into the freed slot is still checked; during the mode, late spawns are
                        // also pulled into Sacrifice.
                        for (int i = 0; i < _clickPagus.Count; i++)
                        {
                            if (_clickPagus[i] == null)
                            {
                                _clickPagus.RemoveAt(i);
                                i--;
                            }
                            else {
                                if (_isSacrificeMode)
                                {
                                    Pagu p = _clickPagus[i].GetComponent<Pagu>();
                                    if (p.CurrentState != Pagu.State.Sacrifice
                                        && p.CurrentState != Pagu.State.Deth)
                                    {
                                        p.CurrentState = Pagu.State.Sacrifice;
                                        p.setSacrificeTarget();
                                    }
                                }
                            }
                        }
                    }

                    // Converts at most 100 per frame. Example: 230 becomes 130 and then 30 over
                    // two frames, adding two dash stocks and replaying the badge animation each
                    // time.
                    if (MainData.PaguNum >= 100)
                    {
                        MainData.DashStockNum++;
                        _PanelDashBadge.GetComponent<Animator>().Play("Get", 0, 0f);
                        MainData.PaguNum -= 100;
                    }

                    _TextDashBadge.text = MainData.DashStockNum + string.Empty;

                    // マウスがクリックされた瞬間の処理
                    if (Input.GetMouseButtonDown(0))
                    {
                        onClickDownClickField();
                    }
                    // マウスが押されているときの処理
                    else if (Input.GetMouseButton(0))
                    {
                        onClickDragClickField();
                    }
                    // マウスが離された瞬間の処理
                    else if (Input.GetMouseButtonUp(0))
                    {
                        onClickUpClickField();
                    }
                    break;
                }
        }


        // liquidsをゲットする数まで持つようにする
        if (MainData.PaguNum < _liquids.Count)
        {
            // Drops one liquid per frame, oldest first, so after a dash conversion the pile
            // shrinks over about 100 frames.
            Destroy(_liquids[0]);
            _liquids.RemoveAt(0);
        }

        refleshPagusList();
    }

    #endregion


    /// <summary>
    /// Button visibility depends on sacrifice mode, tutorial step, schedule and stock; outside the
    /// allowed states every sacrifice-related control is hidden.
    /// </summary>
    private void reflesh() {
        // 魔法陣操作
        if(!_isSacrificeMode && MainData.TutorialNo > 3) {
            // 生贄が捧げられる場合
            if(MainData.NextSacrificeTime <= System.DateTime.Now) {
                _canSacrifice = true;
                _ButtonSacrifice.gameObject.SetActive(true);
            }
            else {
                _canSacrifice = false;
                _ButtonSacrifice.gameObject.SetActive(false);
            }

            // The fake button and its badge appear only after one real sacrifice and past tutorial
            // step 6; with no stock, the purchase button takes its place.
            if (MainData.SacrificeNum > 0 && MainData.TutorialNo > 6)
            {
                if (MainData.SacrificeFakeStockNum > 0)
                {
                    _ButtonSacrificeFake.gameObject.SetActive(true);
                    _ButtonPurchase.gameObject.SetActive(false);
                }
                else
                {
                    _ButtonSacrificeFake.gameObject.SetActive(false);
                    _ButtonPurchase.gameObject.SetActive(true);
                }

                _PanelSacrificeFakeBadge.SetActive(true);
                _TextSacrificeFakeBadge.text = MainData.SacrificeFakeStockNum.ToString();
            }
            else
            {
                _ButtonSacrificeFake.gameObject.SetActive(false);
                _ButtonPurchase.gameObject.SetActive(false);
                _PanelSacrificeFakeBadge.SetActive(false);
            }

            // When sacrifice is not available the movie button is shown at step 5 with no
            // creatures or past step 5, and is otherwise left as it was.
            if (!_canSacrifice) {
                // 動画広告用のボタンを設置
                if(MainData.TutorialNo == 5 && _clickPagus.Count == 0) {
                    _ButtonMovie.gameObject.SetActive(true);
                }
                else if(MainData.TutorialNo > 5) {
                    _ButtonMovie.gameObject.SetActive(true);
                }
            }
            else {
                // ボタン削除
                _ButtonMovie.gameObject.SetActive(false);
            }
        }
        else {
            _canSacrifice = false;
            _ButtonSacrifice.gameObject.SetActive(false);
            _ButtonSacrificeFake.gameObject.SetActive(false);
            _ButtonPurchase.gameObject.SetActive(false);
            _PanelSacrificeFakeBadge.SetActive(false);
            _ButtonMovie.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Same null sweep as in Update, but on every page, and before the creatures are gathered or
    /// sent back. The length is tracked by hand because each removal shifts later entries down.
    /// </summary>
    private void refleshPagusList() {
        int paguListLength = _clickPagus.Count;
        for(int i=0; i<paguListLength; i++) {
            if(paguListLength <= i) break;
            if(_clickPagus[i] == null) {
                _clickPagus.RemoveAt(i);
                paguListLength--;
                i--;
            }
        }
    }

    /// <summary>
    /// Outside sacrifice mode a spawn is tried every 10 seconds with a one-in-two chance; in the
    /// mode one spawns every half second, capped at five creatures.
    /// </summary>
    private void createClickPagusRandum() {
        _clickPagusTimer += Time.deltaTime;
        if (_clickPagus.Count < 5)
        {
            if (_clickPagusTimer > 10f || (_isSacrificeMode && _clickPagusTimer > 0.5f))
            {
                if (_isSacrificeMode || UnityEngine.Random.Range(0, 2) == 0)
                {
                    createClickPagus();
                }
                _clickPagusTimer = 0.0f;
            }
        }
    }

    /// <summary>
    /// Spawns a creature at a random screen edge, with size 0.3 to 0.5 and state Stay, and adds it
    /// to _clickPagus.
    /// </summary>
    private void createClickPagus() {
        // 生成
        GameObject obj = Instantiate(_pagu, new Vector3(0, 0, -10.0f), Quaternion.identity) as GameObject;

        // エリア中央
        float tmpX = 0f;
        float tmpY = 0;

        float scale = UnityEngine.Random.Range(0.3f, 0.5f);

        // Half the screen size in the same units as the spawn position. Example: a 1080 by 1920
        // screen gives 540 and 960, so a left-edge spawn has x of -510 and y from -960 up to just
        // under 910.
        int winX = (int)DisplayInfo.Screen.x / 2;
        int winY = (int)DisplayInfo.Screen.y / 2;


        // Picks the left, top, right or bottom edge; the default label shares the left-edge
        // placement.
        int rand = UnityEngine.Random.Range(0, 4);
        switch(rand) {
            case 0:
            default:
                tmpX = -winX + 30;
                tmpY = UnityEngine.Random.Range(-winY / 1, winY / 1 - 50);
                break;
            // 上
            case 1:
                tmpX = UnityEngine.Random.Range(-winX, winX);
                tmpY = winY - 50.0f;
                break;
            // 右
            case 2:
                tmpX = winX - 30.0f;
                tmpY = UnityEngine.Random.Range(-winY / 1, winY / 1 + 50);
                break;
            // 下
            case 3:
                tmpX = UnityEngine.Random.Range(-winX, winX);
                tmpY = -winY / 1 + 60.0f;
                break;
        }

        // Replaces the spawn position given to Instantiate, including its depth.
        obj.transform.position = new Vector3(tmpX, tmpY, 100.0f);
        obj.transform.localScale = new Vector3(scale, scale, 0.5f);
        obj.transform.SetParent(this.transform);
        Pagu pagu = obj.GetComponent<Pagu>();
        // New creatures start in Stay; sacrifice mode or a later state change moves them.
        pagu.CurrentState = Pagu.State.Stay;
        // プレイヤーリストに追加
        _clickPagus.Add(obj);
    }

    private void onClickDownClickField() {

    }

    private void onClickDragClickField() {

    }

    /// <summary>
    /// Acts only on release, using the world point under the pointer and the 2D collider there
    /// tagged Pagu.
    /// </summary>
    private void onClickUpClickField() {
        if(MainSystem.IsPaguTouch) {
            Vector3 touchPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

            Collider2D hitObj = Physics2D.OverlapPoint(touchPos);

            if(hitObj != null && hitObj.tag == "Pagu") {
                // クリックしたオブジェクトを取得する
                GameObject obj = hitObj.transform.gameObject;

                Pagu p = obj.GetComponent<Pagu>();

                // A creature already dying is ignored, so one tap counts one kill.
                if (p.CurrentState != Pagu.State.Deth)
                {
                    OnPaguDeth();
                    // Touch stays off after a kill and is tested by both sacrifice buttons as well
                    // as here.
                    MainSystem.IsPaguTouch = false;
                    p.destroyObject();

                    // Ten kills give 100, enough for one dash stock in Update.
                    StartCoroutine(createLiquids(10));
                }
            }
        }
    }

    /// <summary>
    /// Each liquid adds one to MainData.PaguNum and the tiny wait spreads spawns over successive
    /// frames.
    /// </summary>
    private IEnumerator createLiquids(int num) {
        if(0 < num) {
            for(int i=0; i<num; i++) {
                MainData.PaguNum += 1;
                GameObject obj = Instantiate(_liquid, new Vector3(UnityEngine.Random.Range(220.0f, 240.0f), 400.0f, 87.5f), Quaternion.identity) as GameObject;
                obj.transform.SetParent(this.transform);
                _liquids.Add(obj);

                yield return new WaitForSeconds(0.0001f);
            }
        }
    }

    /// <summary>
    /// Same as the one-argument form, but countup chooses whether each liquid also adds to
    /// MainData.PaguNum.
    /// </summary>
    private IEnumerator createLiquids(int num, bool countup) {
        if (0 < num) {
            for (int i = 0; i < num; i++) {
                if (countup) {
                    MainData.PaguNum += 1;
                }
                GameObject obj = Instantiate(_liquid,
                    new Vector3(UnityEngine.Random.Range(220.0f, 240.0f), 400.0f, 87.5f), Quaternion.identity) as GameObject;
                obj.transform.SetParent(this.transform);
                _liquids.Add(obj);

                yield return new WaitForSeconds(0.0001f);
            }
        }
    }
}
