/*
 * Runs the main field screen. Dragging the pointer down the screen adds to
 * MainData.ProgressDistance, and a gauge marker shows that progress between the previous and
 * current stage's point parameters. The dash, purchase and share buttons and the dash badge are
 * shown or hidden according to tutorial step, dash stock and scenario state. Start wires the
 * behaviour to MainSystem events and button clicks, and on the Main page Update then runs a timed
 * dash, random flare spawning, the marker position and pointer input each frame. While the
 * scenario coroutines hold MainSystem.IsShowScenarioWindow, that field logic pauses.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// メインフィールドのスクリプト.
/// </summary>
public class MainField : MonoBehaviour
{
    /// <summary>
    /// 距離ゲージパネル.
    /// </summary>
    [SerializeField]
    private GameObject _PanelDistance;

    /// <summary>
    /// ダッシュバッジの残り数のテキストオブジェクト.
    /// </summary>
    [SerializeField]
    private Text _TextDashBadge;

    /// <summary>
    /// ダッシュボタン.
    /// </summary>
    [SerializeField]
    private Button _ButtonDash;

    /// <summary>
    /// 購入ボタン.
    /// </summary>
    [SerializeField]
    private Button _ButtonPurchase;

    /// <summary>
    /// シェアボタン.
    /// </summary>
    [SerializeField]
    private Button _ButtonShare;

    /// <summary>
    /// 距離ゲージパネル
    /// </summary>
    [SerializeField]
    private GameObject _DistansGauge;

    /// <summary>
    /// 開始のマーカーポジション
    /// </summary>
    [SerializeField]
    private Vector3 mDistanceGaugeStartPosition = new Vector3(240f, -400f, 10);

    /// <summary>
    /// 終了のマーカーポジション
    /// </summary>
    [SerializeField]
    private Vector3 mDistanceGaugeGoalPosition = new Vector3(240f, 400f, 10);

    /// <summary>
    /// 距離ゲージマーカーのゲームオブジェクト
    /// </summary>
    [SerializeField]
    private GameObject mDistanceGaugeMarker;

    /// <summary>
    /// ダッシュバッジのパネルのゲームオブジェクト
    /// </summary>
    [SerializeField]
    private GameObject _PanelDashBadge;

    /// <summary>
    /// ヘッダーのボタンセットパネル.
    /// </summary>
    [SerializeField]
    private GameObject _PanelHeaderButtons;

    /// <summary>
    /// 入手アイテム表示パネル.
    /// </summary>
    [SerializeField]
    private GameObject _PanelDialogGetItem;

    /// <summary>
    /// シェアヒントパネル.
    /// </summary>
    [SerializeField]
    private GameObject _PanelDialogShareHint;

    /// <summary>
    /// Footのオブジェクト.
    /// </summary>
    [SerializeField]
    private GameObject[] mFootStampObject;

    /// <summary>
    /// Flareのオブジェクト.
    /// </summary>
    [SerializeField]
    private GameObject mFlare;

    /// <summary>
    /// AudioSource.
    /// </summary>
    private AudioSource _audioSource;

    /// <summary>
    /// SE再生用AudioClip.
    /// </summary>
    [SerializeField]
    private AudioClip _clipAshiotoSE;

    /// <summary>
    /// ダッシュ中のエフェクトフレーム.
    /// </summary>
    [SerializeField]
    private GameObject _effectFrame;

    /// <summary>
    /// ダッシュ中の演出時間.
    /// </summary>
    private static float mDashTime = 0f;

    /// <summary>
    /// ダッシュ中の演出スタート時点の距離.
    /// </summary>
    private double mDashStartDistance = 0;

    /// <summary>
    /// ダッシュ中の演出終了時点の距離.
    /// </summary>
    private double mDashTargetDistance = 0;

    /// <summary>
    /// ダッシュ中か.このフラグを持つのはダサい.
    /// </summary>
    private static bool IsDashMode = false;

    /// <summary>
    /// 入力タッチ開始点.
    /// </summary>
    private Vector3 _touchStart;

    /// <summary>
    /// 足あとのポジション.
    /// </summary>
    private int _footPosition;

    /// <summary>
    /// 足あとポジションチェンジ用時間.
    /// </summary>
    private float _footStampTime = 0;

    /// <summary>
    /// 次の足あと時間.
    /// </summary>
    private float _nextFootStamp = 0;

    /// <summary>
    /// フレアのゲームオブジェクト.
    /// </summary>
    private GameObject mFlareObject;

    /// <summary>
    /// フレア生成タイマー.
    /// </summary>
    private float mFlareTimer = 0;

    /// <summary>
    /// シェアでもらうえるダッシュ(レベル)
    /// </summary>
    public static float ShareDash = 0;

    /// <summary>
    /// シェアでもらえるダッシュはどれくらいの時間有効か
    /// </summary>
    public static float ShareDashTime = 0;

    /// <summary>
    /// ダッシュのスタートシェア
    /// </summary>
    public static DeOnStartShareDash OnStartShareDash;

    /// <summary>
    /// Signature of the static share-boost start event; the handler subscribed in Start sets
    /// ShareDash to 1 and ShareDashTime to 30 seconds and starts the effect frame animation.
    /// </summary>
    public delegate void DeOnStartShareDash();

    /// <summary>
    /// シェアのダッシュ効果が終了するやつ
    /// </summary>
    public static DeOnEndShareDash OnEndShareDash;

    /// <summary>
    /// Signature of the share-boost end event; onClickDragMainField raises it once ShareDashTime
    /// has run out, and the handler in Start clears ShareDash and freezes the effect frame.
    /// </summary>
    public delegate void DeOnEndShareDash();

    /// <summary>
    /// AudioSource.
    /// </summary>
    public AudioSource AudioSource
    {
        // Exposes the AudioSource that Start reads from this GameObject and that the press, drag
        // and release handlers start, re-pitch and stop.
        get
        {
            return _audioSource;
        }
        set
        {
            _audioSource = value;
        }
    }

    // Use this for initialization
    void Start()
    {
        // Cached once here; the page-change, scenario-start and pointer handlers all use it, so
        // the GameObject must carry an AudioSource.
        _audioSource = GetComponent<AudioSource>();

        // ページが切り替わったときのイベント登録.
        MainSystem.OnChangePageMode
            += (MainSystem.PageMode mode) =>
            {
                // On the Main page the field is fully shown only when the last-event state is None
                // or Finish; in other states the distance panel and the dash and purchase buttons
                // are hidden, and this GameObject's active state is left as it was. Any other page
                // hides everything and removes the current flare.
                switch (mode)
                {
                    // メインフィールドだけ表示する.
                    case MainSystem.PageMode.Main:
                        switch (MainData.CurrentLastEventState)
                        {
                            case MainData.LastEventState.None:
                            case MainData.LastEventState.Finish:
                                this.gameObject.SetActive(true);
                                _PanelDistance.SetActive(true);
                                _ButtonDash.gameObject.SetActive(true);
                                _ButtonPurchase.gameObject.SetActive(true);
                                // Moves the dash badge under the header button panel and pins it
                                // at anchored position (120, 20) within that parent.
                                _PanelDashBadge.transform.SetParent(_PanelHeaderButtons.transform);
                                (_PanelDashBadge.transform as RectTransform).anchoredPosition = new Vector2(120f, 20f);
                                break;
                            default:
                                _PanelDistance.SetActive(false);
                                _ButtonDash.gameObject.SetActive(false);
                                _ButtonPurchase.gameObject.SetActive(false);
                                break;
                        }

                        // reflesh runs after the visibility switch so its tutorial and stock rules
                        // can override the dash and purchase buttons that were just enabled.
                        reflesh();

                        // Resets the looping footstep clip and its base pitch each time the Main
                        // page is entered.
                        setClipAshioto();

                        break;
                    // メインフィールド以外は非表示.
                    default:
                        this.gameObject.SetActive(false);
                        _PanelDistance.SetActive(false);
                        _ButtonDash.gameObject.SetActive(false);
                        _ButtonPurchase.gameObject.SetActive(false);
                        _ButtonShare.gameObject.SetActive(false);

                        // After Destroy, Unity's null comparison treats mFlareObject as null, so
                        // createFlareRandom may spawn a new flare once its timer has run out.
                        Destroy(mFlareObject);
                        break;
                }
            };

        // シナリオの状態が切り替わったときのイベント登録.
        MainSystem.OnChangeLastEventState
            += (MainData.LastEventState state) =>
            {
                // Start hides only the dash button and the badge. SwitchItemPanel,
                // MoveDownItemList, WaitInputPassword, SubmitAnswer, ClearScenario and Rebirth
                // hide every control and both distance panels. Finish shows them all and then lets
                // reflesh apply the stock and tutorial rules. Any other state changes nothing.
                switch (state)
                {
                    case MainData.LastEventState.Start:
                        _ButtonDash.gameObject.SetActive(false);
                        _PanelDashBadge.SetActive(false);
                        break;
                    case MainData.LastEventState.SwitchItemPanel:
                    case MainData.LastEventState.MoveDownItemList:
                    case MainData.LastEventState.WaitInputPassword:
                    case MainData.LastEventState.SubmitAnswer:
                    case MainData.LastEventState.ClearScenario:
                        _ButtonDash.gameObject.SetActive(false);
                        _ButtonPurchase.gameObject.SetActive(false);
                        _ButtonShare.gameObject.SetActive(false);
                        _PanelDashBadge.SetActive(false);
                        _PanelDistance.SetActive(false);
                        _DistansGauge.SetActive(false);
                        break;
                    case MainData.LastEventState.Rebirth:
                        _ButtonDash.gameObject.SetActive(false);
                        _ButtonPurchase.gameObject.SetActive(false);
                        _ButtonShare.gameObject.SetActive(false);
                        _PanelDashBadge.SetActive(false);
                        _PanelDistance.SetActive(false);
                        _DistansGauge.SetActive(false);
                        break;
                    case MainData.LastEventState.Finish:
                        _ButtonDash.gameObject.SetActive(true);
                        _ButtonPurchase.gameObject.SetActive(true);
                        _ButtonShare.gameObject.SetActive(true);
                        _PanelDashBadge.SetActive(true);
                        _PanelDistance.SetActive(true);
                        _DistansGauge.SetActive(true);
                        // reflesh narrows the all-visible set above; for example, it hides the
                        // share button until a dash has been used and the tutorial is past step 6.
                        reflesh();
                        break;
                    default:
                        break;
                }
            };

        // シナリオが開始したときにイベント登録
        MainSystem.OnStartScenario
            += () =>
            {
                // ボタンを押せないようにする.
                _ButtonDash.interactable = false;
                // All three buttons stay visible but cannot be clicked while a scenario plays;
                // OnEndScenario turns them back on.
                _ButtonPurchase.interactable = false;
                _ButtonShare.interactable = false;

                _PanelDashBadge.SetActive(false);

                // Stops any footstep loop so it does not play under the scenario.
                _audioSource.Stop();

                // If a share boost is running, its effect frame is hidden and its animator frozen
                // for as long as the scenario lasts.
                if (0f < ShareDash)
                {
                    _effectFrame.SetActive(false);
                    _effectFrame.GetComponent<Animator>().speed = 0f;
                }
            };

        // シナリオが終了したときにイベント登録
        MainSystem.OnEndScenario
            += () =>
            {
                // ボタンを押せるようにする.
                _ButtonDash.interactable = true;
                _ButtonPurchase.interactable = true;
                _ButtonShare.interactable = true;

                _PanelDashBadge.SetActive(true);

                // Animator speed is restored and Pattern01 is restarted from its first frame
                // whether or not the effect frame is active. reflesh then reactivates the frame
                // only when ShareDash is still above zero and the state is None or Finish.
                _effectFrame.GetComponent<Animator>().speed = 1f;
                _effectFrame.GetComponent<Animator>().Play("Pattern01", 0, 0f);

                reflesh();
            };

        // ダッシュ購入ボタンをクリックしたときのイベント登録.
        _ButtonPurchase.onClick.AddListener(() =>
        {
            // Routes to the purchase page; the page-change handler above then hides this field and
            // its controls.
            MainSystem.OnChangePageMode.Invoke(MainSystem.PageMode.PurchaseDash);
        });

        // ダッシュボタンをクリックしたときのイベント登録.
        _ButtonDash.onClick.AddListener(() =>
        {
            // A dash needs all of the following: the Main page, no scenario window, TutorialNo
            // above 4, at least one stocked dash, and no dash already running. A click that fails
            // any of these does nothing.
            switch (MainSystem.CurrentPageMode)
            {
                case MainSystem.PageMode.Main:
                    if (!MainSystem.IsShowScenarioWindow && 4 < MainData.TutorialNo && 0 < MainData.DashStockNum && !IsDashMode)
                    {
                        // ダッシュ数を減らす.
                        MainData.DashStockNum--;

                        // ダッシュ済の回数を増やす（これはステージ共通）.
                        MainData.DashNum++;

                        // ダッシュバッジof取得アニメーションを再生.
                        _PanelDashBadge.GetComponent<Animator>().Play("Get", 0, 0f);

                        // 現在のシナリオNoに応じて、距離をスタートし、次の目的コマンド結果を進める.
                        double point_d1 = 0.0;

                        // point_d1 stays 0 for ScenarioNo 3 and below, so the first gauged stage
                        // is measured from distance 0.
                        double point_d2 = 0.0;


                        // 前のシナリオと現在のシナリオの到達点を取得する.
                        if (3 < MainData.ScenarioNo)
                        {
                            // Stage end points come from adventure parameters named point followed
                            // by the three-digit zero-padded scenario number, for example point004
                            // and point005 for ScenarioNo 5. They are parsed as doubles, so a
                            // non-numeric value makes double.Parse throw.
                            point_d1 = double.Parse(MainSystem.Adv.Param.GetParameter("point" + (MainData.ScenarioNo - 1).ToString("D3")).ToString());
                        }
                        point_d2 = double.Parse(MainSystem.Adv.Param.GetParameter("point" + MainData.ScenarioNo.ToString("D3")).ToString());

                        // ダッシュの処理を開始.
                        mDashStartDistance = MainData.ProgressDistance;
                        // A dash covers the stage length divided by ScenarioNo / 2, using integer
                        // division. Example: point004 = 900, point005 = 1000 and ScenarioNo 5 give
                        // 100 / 2 = 50, so a dash from progress 920 targets 970.
                        mDashTargetDistance = mDashStartDistance + ((float)(point_d2 - point_d1) / (MainData.ScenarioNo / 2));

                        // The target is capped at the current stage's end point, so the same dash
                        // started from 980 stops at 1000.
                        if (point_d2 < mDashTargetDistance)
                        {
                            mDashTargetDistance = point_d2;
                        }

                        // Starts the marker's Dash animation; Dash() switches it back to Stay when
                        // the one-second dash ends.
                        mDistanceGaugeMarker.GetComponent<Animator>().Play("Dash", 0, 0f);

                        // Setting IsDashMode makes Update call Dash() every frame, and it also
                        // blocks further dash clicks until it is cleared.
                        IsDashMode = true;
                        mDashTime = 0f;

                        // Refreshes the buttons at once, for example hiding the dash button when
                        // the stock has just reached zero.
                        reflesh();

                        // セーブ.
                        MainData.SaveData();

                    }
                    break;
            }
        });

        // シェアボタンをクリックしたときのイベント登録.
        _ButtonShare.onClick.AddListener(() =>
        {
            // Only opens the hint dialog; the share result comes back through
            // MainSystem.OnFinishShare, which calls reflesh.
            _PanelDialogShareHint.GetComponent<UiPanelDialogHint>().OpenDialog();
        });

        // シェアが終了したときのイベント登録
        MainSystem.OnFinishShare +=
            (VoxelBusters.NativePlugins.eTwitterComposerResult result) =>
            {
                // Refreshes so that the share button's visibility follows
                // MainData.DatetimeLastShare after a share.
                reflesh();
            };

        // ダッシュのスタートシェア
        OnStartShareDash +=
            () =>
            {
                // A ShareDash of 1 doubles the distance of each drag step. The 30 seconds count
                // down in Update only while no scenario window is shown.
                ShareDash = 1f;
                ShareDashTime = 30f;
                _effectFrame.SetActive(true);
                _effectFrame.GetComponent<Animator>().speed = 1f;
                _effectFrame.GetComponent<Animator>().Play("Pattern01", 0, 0f);
            };

        // シェアのダッシュ効果が終了するやつ
        OnEndShareDash +=
            () =>
            {
                // ShareDashTime is not reset here; OnStartShareDash sets it again for the next
                // boost.
                ShareDash = 0f;
                _effectFrame.SetActive(false);
                _effectFrame.GetComponent<Animator>().speed = 0f;
            };

        // Empty handler; finishing the tutorial triggers nothing in this class.
        MainSystem.OnFinishTutorial +=
            (int n) =>
            {
            };

        // Initial pass so the buttons match the saved tutorial, stock and share state before any
        // event fires.
        reflesh();
    }

    // Update is called once per frame
    void Update()
    {
        // The boost timer runs on every page while ShareDash is set, but pauses during scenarios.
        // It can go below zero, and the boost only ends on the next downward drag in
        // onClickDragMainField.
        if (0f < ShareDash)
        {
            if (!MainSystem.IsShowScenarioWindow)
            {
                ShareDashTime -= Time.deltaTime;
            }
        }
        // All per-frame field logic runs only on the Main page.
        switch (MainSystem.CurrentPageMode)
        {
            case MainSystem.PageMode.Main:
                float vol = 0f;

                // While a scenario window is shown, the gauge is hidden and dashing, flares,
                // marker movement and input are all skipped; a running dash is frozen partway
                // until the window closes.
                if (MainSystem.IsShowScenarioWindow)
                {
                    // シナリオウィンドウを表示している場合。（下記動作は無効化される）
                    // シナリオウィンドウが前面に来る場合などはDistansGaugeを隠す
                    if (_DistansGauge.activeSelf)
                    {
                        _DistansGauge.SetActive(false);
                    }
                }
                else
                {
                    // Outside scenarios the gauge is shown again in every state except
                    // ClearScenario and Rebirth, which keep it hidden as the state-change handler
                    // left it.
                    switch (MainData.CurrentLastEventState)
                    {
                        default:
                            if (!_DistansGauge.activeSelf)
                            {
                                _DistansGauge.SetActive(true);
                            }
                            break;
                        case MainData.LastEventState.ClearScenario:
                        case MainData.LastEventState.Rebirth:
                            break;
                    }

                    // From ScenarioNo 25 onward the field stops responding: no dash, flares,
                    // marker updates or input handling. The badge count below still updates.
                    if (MainData.ScenarioNo < 25)
                    {
                        // ダッシュ処理
                        if (IsDashMode)
                        {
                            // Dash runs before the marker update, so the marker shows this frame's
                            // interpolated distance.
                            Dash();
                        }

                        createFlareRandom();
                        // 距離ゲージの進捗からゲージの位置を計算する.
                        vol = calcDistanceRate();
                        // Vector3.Lerp clamps vol to 0..1, so progress beyond either end point
                        // leaves the marker at that end.
                        mDistanceGaugeMarker.transform.position = Vector3.Lerp(mDistanceGaugeStartPosition, mDistanceGaugeGoalPosition, vol);

                        // タッチ入力の処理.
                        if (Input.GetMouseButtonDown(0))
                        {
                            // Because of the else-if chain, the press frame only records the start
                            // point. Dragging is handled from the next frame on, and the release
                            // frame handles flare taps.
                            onClickDownMainField();
                        }
                        else if (Input.GetMouseButton(0))
                        {
                            onClickDragMainField();
                        }
                        else if (Input.GetMouseButtonUp(0))
                        {
                            onClickUpMainField();
                        }
                    }

                    // ダッシュバッジのシート数を更新する.
                    _TextDashBadge.text = MainData.DashStockNum + "";
                }
                break;
        }
    }

    /// <summary>
    /// フィールドをクリックしたときの処理.
    /// </summary>
    void onClickDownMainField()
    {
        // Records the press point that the first drag frame measures against.
        _touchStart = Input.mousePosition;

        // Starts the looping footstep clip; drag speed then drives its pitch, and it stops on
        // release.
        _audioSource.Play();
    }

    /// <summary>
    /// Runs on each frame the press is held and measures the vertical pointer movement since the
    /// previous frame. Unity's screen y grows upward, so dy &gt; 0 means the pointer moved down. In
    /// that case it adds distance, sets the footstep pitch and spawns alternating footprints.
    /// </summary>
    void onClickDragMainField()
    {
        double dx = 0;
        double dy = 0;
        Vector3 TouchEnd = Input.mousePosition;
        dx = _touchStart.x - TouchEnd.x;
        dy = _touchStart.y - TouchEnd.y;
        // The footprint timer grows on every held frame, including frames with no downward
        // movement.
        _footStampTime += Time.deltaTime;

        // 上へスワイプしているとき.
        if (0 < dy)
        {
            // Pitch rises with per-frame speed: dy = 3 pixels gives (3 + 5) / 2 = 4.
            _audioSource.pitch = (float)(dy + 5) / 2;
            // The distance step is dy / 1000, plus the same amount scaled by 0.8 *
            // 1.15^(ScenarioNo - 2), plus a flat 0.01 per dropped item times (ClearNum + 1).
            // Example: dy 10, ScenarioNo 2, 3 items and ClearNum 0 give 0.01 + 0.008 + 0.03 =
            // 0.048 per frame.
            double add_d = 0;
            // 移動景色を気持よくするためにy軸の移動量は1000で割る.
            add_d = dy / 1000f;
            // 歩くスピードは0.8に1.15^(n-2)の乗数をかけて増える方式。
            add_d += (dy / 1000f) * (0.8f * Mathf.Pow(1.15f, MainData.ScenarioNo - 2));

            // 落とした装飾品の数だけ効果上昇
            add_d += MainData.DropItemTotalNum * 0.01f * (MainData.ClearNum + 1);

            // シェアで効果
            if (0 < ShareDash)
            {
                // While boost time remains, the whole step grows by itself times ShareDash, so
                // 0.048 becomes 0.096. Once the time is used up, this drag ends the boost instead.
                if (0 < ShareDashTime)
                {
                    add_d += add_d * ShareDash;
                }
                else
                {
                    if (OnEndShareDash != null)
                    {
                        OnEndShareDash();
                    }
                }
            }

            // Progress is clamped to MainSystem.MaxDistance.
            MainData.ProgressDistance += add_d;
            if (MainSystem.MaxDistance < MainData.ProgressDistance)
            {
                MainData.ProgressDistance = MainSystem.MaxDistance;
            }

            // フットスタンプ用のアニメーションタイミング
            Debug.Log("Foot Stamp Time:" + _footStampTime);
            // A footprint spawns once the time held since the last one exceeds _nextFootStamp.
            // That value starts at 0, so the first downward drag frame spawns one.
            if (_nextFootStamp < _footStampTime)
            {
                GameObject footStamp;
                // Alternates between the first two entries of mFootStampObject, so the array needs
                // at least two prefabs.
                footStamp = GameObject.Instantiate(mFootStampObject[_footPosition]);
                // Footprint speed works out to 10 / dy, for example 1 for dy 10, and each
                // footprint is destroyed after one second.
                footStamp.GetComponent<Foot>().Speed = 20f * (1f / (float)dy / 2f);
                GameObject.Destroy(footStamp, 1f);

                // The gap to the next footprint is 3 / dy seconds, clamped to 0.05..0.5: dy 10
                // gives 0.3, dy 2 gives 0.5 and dy 100 gives 0.05.
                _nextFootStamp = 3f * (1f / (float)dy);

                if (0.5f < _nextFootStamp)
                {
                    _nextFootStamp = 0.5f;
                }
                if (_nextFootStamp < 0.05f)
                {
                    _nextFootStamp = 0.05f;
                }

                _footStampTime = 0;
                _footPosition = _footPosition == 0 ? 1 : 0;
                Debug.Log("Next Foot Stamp:" + _nextFootStamp);
            }
        }
        else
        {
            // Zero pitch silences the still-playing loop while the pointer is held without moving
            // down.
            _audioSource.pitch = 0f;
        }

        // Moving the reference point every frame makes dy a per-frame change rather than the total
        // drag distance.
        _touchStart = TouchEnd;
    }

    /// <summary>
    /// On release, stops the footstep loop and raycasts from the main camera through the release
    /// point. Any 3D collider that is hit is treated as a flare and must have a Flare component on
    /// itself or a child.
    /// </summary>
    void onClickUpMainField()
    {
        _audioSource.Stop();

        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit hitInfo = new RaycastHit();
        if (Physics.Raycast(ray, out hitInfo))
        {
            GameObject hitObj = hitInfo.collider.gameObject;

            // フレアをタップしたらフレアが消える.
            // 落とし物獲得.
            Flare flare = hitObj.GetComponentInChildren<Flare>();
            // The item name is read from the parameter item plus the flare's three-digit ItemNo,
            // and it is stored as GetItemName before the coroutine starts.
            string dropItemName = MainSystem.Adv.Param.GetParameter("item" + flare.ItemNo.ToString("D3")).ToString();
            MainSystem.Adv.Param.TrySetParameter("GetItemName", dropItemName);
            // StartCoroutine runs CoShowScenarioGetItem up to its first yield at once, so the
            // scenario jump happens now. The item added just after is included in the save made
            // when the scenario ends.
            StartCoroutine(CoShowScenarioGetItem(dropItemName, flare.ItemNo));
            string item_name = "item" + flare.ItemNo.ToString("D3");
            MainData.AddDropItem(item_name, 1);

            // Removing the flare makes mFlareObject null for createFlareRandom, which then waits
            // out its remaining timer before spawning another.
            flare.destroyObject();
        }
    }

    /// <summary>
    /// Reads the same stage end points as the dash handler and maps progress onto them; for
    /// ScenarioNo 3, goal_d1 stays 0.
    /// </summary>
    float calcDistanceRate()
    {
        float result = 0f;

        double goal_d1 = 0.0;
        double goal_d2 = 0.0;

        if (MainData.ScenarioNo < 3)
        {
            // チュートリアルの次まではゲージ出さない.
            return result;
        }
        else if (MainData.ScenarioNo < 25)
        {
            if (3 < MainData.ScenarioNo)
            {
                goal_d1 = double.Parse(MainSystem.Adv.Param.GetParameter("point" + (MainData.ScenarioNo - 1).ToString("D3")).ToString());
            }
            goal_d2 = double.Parse(MainSystem.Adv.Param.GetParameter("point" + MainData.ScenarioNo.ToString("D3")).ToString());
        }

        // The marker position as a 0..1 fraction between the previous and current stage points.
        // Progress 950 between 900 and 1000 gives 0.5. For ScenarioNo below 3 the marker stays at
        // the start.
        result = (float)(MainData.ProgressDistance - goal_d1) / (float)(goal_d2 - goal_d1);

        return result;
    }

    // ダッシュ処理.
    void Dash()
    {
        // mDashTime is static and is reset both here and when a dash starts.
        mDashTime += Time.deltaTime;
        // A dash lasts one second: rate rises linearly from 0 and is clamped to 1 on the last
        // frame.
        float rate = mDashTime / 1f;
        if (rate >= 1.0f)
        {
            IsDashMode = false;
            mDashTime = 0f;
            rate = 1;

            mDistanceGaugeMarker.GetComponent<Animator>().Play("Stay", 0, 0f);
        }
        // ProgressDistance is set outright each frame, so distance added by dragging during a dash
        // is overwritten. Example: start 920, target 970 and rate 0.5 give 945.
        MainData.ProgressDistance = mDashStartDistance + ((mDashTargetDistance - mDashStartDistance) * rate);
    }

    /// <summary>
    /// 足音のセッティング.
    /// </summary>
    void setClipAshioto()
    {
        // Loops the footstep clip at pitch 2; onClickDragMainField overrides the pitch while
        // dragging.
        _audioSource.clip = _clipAshiotoSE;
        _audioSource.pitch = 2f;
        _audioSource.loop = true;
    }

    /// <summary>
    /// リフレッシュ.
    /// </summary>
    void reflesh()
    {
        // Buttons can appear only in the None and Finish states; every other state hides the dash,
        // purchase and share buttons but leaves the badge as it is.
        switch (MainData.CurrentLastEventState)
        {
            case MainData.LastEventState.None:
            case MainData.LastEventState.Finish:
                _ButtonShare.gameObject.SetActive(false);
                // TutorialNo above 4 is also the dash click's requirement, so the badge and dash
                // button appear only once dashing works.
                if (4 < MainData.TutorialNo)
                {
                    _PanelDashBadge.SetActive(true);

                    // ダッシュボタンの表示状態.
                    // ストックがあるならダッシュボタンを表示し、購入ボタンは表示しない.
                    if (0 < MainData.DashStockNum)
                    {
                        _ButtonDash.gameObject.SetActive(true);
                        _ButtonPurchase.gameObject.SetActive(false);
                    }
                    // ダッシュ回数は持っていない.
                    else
                    {
                        // ダッシュボタンは表示しない.
                        _ButtonDash.gameObject.SetActive(false);

                        // ダッシュを一度も使っていない場合はプレイヤーは不慣れなので、購入ボタンを出さない.
                        if (0 < MainData.DashNum)
                        {
                            _ButtonPurchase.gameObject.SetActive(true);
                        }
                        else
                        {
                            _ButtonPurchase.gameObject.SetActive(false);
                            _PanelDashBadge.SetActive(false);
                        }
                    }

                    // ダッシュを累計１回記録しないとシェアまで開放されない.
                    if (0 < MainData.DashNum && 6 < MainData.TutorialNo)
                    {
                        if (MainData.DatetimeLastShare < DateTime.Now)
                        {
                            _ButtonShare.gameObject.SetActive(true);
                        }
                        else
                        {
                            _ButtonShare.gameObject.SetActive(false);
                        }
                    }
                    else
                    {
                        _ButtonShare.gameObject.SetActive(false);
                    }
                }
                else
                {
                    // チュートリアル中は表示しない.
                    _ButtonDash.gameObject.SetActive(false);
                    _ButtonPurchase.gameObject.SetActive(false);
                    _ButtonShare.gameObject.SetActive(false);
                    _PanelDashBadge.SetActive(false);
                }

                // Restarts the share effect animation whenever a boost is still active, so
                // returning to the page or ending a scenario shows it again.
                if (0f < ShareDash)
                {
                    _effectFrame.SetActive(true);
                    _effectFrame.GetComponent<Animator>().Play("Pattern01", 0, 0f);
                }

                break;
            default:
                _ButtonDash.gameObject.SetActive(false);
                _ButtonPurchase.gameObject.SetActive(false);
                _ButtonShare.gameObject.SetActive(false);
                break;
        }
    }

    /// <summary>
    /// 落とし物獲得のシナリオを表示してから、入手アイテムのダイアログを表示する.
    /// </summary>
    /// <param name="item_name"></param>
    /// <param name="item_no"></param>
    private IEnumerator CoShowScenarioGetItem(string item_name, int item_no)
    {
        // 再生中のサウンドを止める.
        SoundManager.Instance.Stop();

        // Setting this flag pauses the field logic in Update and the share timer until the
        // scenario ends.
        MainSystem.IsShowScenarioWindow = true;

        MainSystem.Adv.JumpScenario("GetItem001");

        // Polls the adventure engine once per frame until the GetItem001 scenario reports its end.
        while (!MainSystem.Adv.IsEndScenario)
        {
            yield return 0;
        }

        MainSystem.IsShowScenarioWindow = false;

        // 再生中のサウンドを止める.
        SoundManager.Instance.StopImmediately();

        // Resumes the field BGM after the scenario's sound has been cut off.
        SoundManager.Instance.Play("bgm_kanashiimori");

        // This save persists the item that onClickUpMainField added after starting the coroutine.
        MainData.SaveData();

        // Item sprites are numbered from zero, so ItemNo 1 maps to Item_0 and ItemNo 50 to
        // Item_49.
        Sprite sprite = BaseMonoBehaviour.GetSprite("Item", "Item_" + (item_no - 1).ToString());
        _PanelDialogGetItem.GetComponent<UiPanelDialogGetItem>().OpenDialog();
        // The message is the item name followed by a fixed line saying the item was obtained and
        // movement speed rose, which matches the drop-item bonus in the drag step.
        _PanelDialogGetItem.GetComponent<UiPanelDialogGetItem>().TextMessage.text = item_name + "を手に入れた\n移動速度が上昇した";
        _PanelDialogGetItem.GetComponent<UiPanelDialogGetItem>().ImageItem.sprite = sprite;
    }

    /// <summary>
    /// シナリオ表示用コルーチン.
    /// </summary>
    /// <returns></returns>
    private IEnumerator ShowScenarioCoroutine(string scene_name)
    {
        // 再生中のサウンドを止める.
        SoundManager.Instance.Stop();

        // Same flow as CoShowScenarioGetItem for any scenario name, without the item dialog.
        MainSystem.IsShowScenarioWindow = true;

        MainSystem.Adv.JumpScenario(scene_name);

        // 終了を検知するまで待つ.
        while (!MainSystem.Adv.IsEndScenario)
        {
            yield return 0;
        }

        MainSystem.IsShowScenarioWindow = false;

        // 再生中のサウンドを止める.
        SoundManager.Instance.StopImmediately();

        SoundManager.Instance.Play("bgm_kanashiimori");

        MainData.SaveData();
    }


    /// <summary>
    /// フレアのランダム生成.
    /// </summary>
    private void createFlareRandom()
    {
        // Flares spawn only after tutorial step 4 and from ScenarioNo 4 onward.
        if (MainData.TutorialNo < 5)
        {
            // チュートリアルではフレアを立ち上げない.
            return;
        }

        if (MainData.ScenarioNo < 4)
        {
            // 記憶の欠片だとフレアを立ち上げない.
            return;
        }

        // Only one flare exists at a time, and the countdown runs only while none exists on the
        // Main page. mFlareTimer starts at 0, so the first flare appears on the first eligible
        // frame.
        if (mFlareObject == null
            && MainSystem.CurrentPageMode == MainSystem.PageMode.Main)
        {
            mFlareTimer -= Time.deltaTime;
            if (mFlareTimer < 0f)
            {
                mFlareObject = Instantiate(mFlare);

                float y = 1;
                float x = 1;
                // The integer Random.Range excludes 4, giving 0..3. Case 0 falls to default, the
                // left band, and the other cases give the top, right and bottom bands, each a thin
                // strip along one edge of the area.
                switch (UnityEngine.Random.Range(0, 4))
                {
                    default:
                        x = UnityEngine.Random.Range(-2.8f, -2.5f);
                        y = UnityEngine.Random.Range(-4.15f, 4.8f);
                        break;
                    case 1:
                        x = UnityEngine.Random.Range(-2.8f, 2.8f);
                        y = UnityEngine.Random.Range(4.5f, 4.8f);
                        break;
                    case 2:
                        x = UnityEngine.Random.Range(2.5f, 2.8f);
                        y = UnityEngine.Random.Range(-4.15f, 4.8f);
                        break;
                    case 3:
                        x = UnityEngine.Random.Range(-2.8f, 2.8f);
                        y = UnityEngine.Random.Range(-4.3f, -4.0f);
                        break;
                }

                // Keeps the prefab's own z, so only x and y are randomised.
                mFlareObject.transform.position
                    = new Vector3(x, y, mFlareObject.transform.position.z);

                Flare flare = mFlareObject.GetComponentInChildren<Flare>();
                // ItemNo ranges over 1..50, matching the item001 to item050 parameter names read
                // on tap.
                flare.ItemNo = UnityEngine.Random.Range(0, 50) + 1;

                // The next flare waits 180 to 300 seconds of Main-page time, counted from when
                // this one is gone.
                mFlareTimer = UnityEngine.Random.Range(180f, 300f);
            }
        }
    }
}
