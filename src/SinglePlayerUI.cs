/*
 * Runs the single-player level map: a display-only motorbike sits on level markers, the map camera
 * scrolls when the player drags, and choosing a level opens its detail panel or unlock panel.
 * OnEnable rebuilds the bike at the saved level. Start places the bike and camera, or runs
 * AutoMove on a quick start. LevelClick either steps the bike one level at a time through MoveMoto
 * and the Move coroutine, or carries it by UFO when the jump is more than 6 levels. These methods
 * share touchLv, detailModel, levelUi and GameConfig.currentLevel, and isMove blocks input while
 * an animation runs. Level N uses element N-1 of map1Vector and map1Rote.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Collections;

public class SinglePlayerUI : MonoBehaviour
{
    /// <summary>
    /// Set by CreateMoto to the current level's marker, where the bike is spawned.
    /// </summary>
    private Vector3 defaultPos = new Vector3();

    public LockObject plant;
    private GameObject player;

    //点击关卡的index
    private int touchLv;
    //touchlv对应显示的详情
    private LevelModel detailModel;
    private LevelUI levelUi;

    public Camera mapCamera;
    public Camera mainCamera;
    public Camera uiCamera;
    private int mapX = 40;
    private int cameraValue;
    /// <summary>
    /// Read by MotoScale: true plays the "move" clip forward, false plays it backward.
    /// </summary>
    private bool isPlay = true;

    /// <summary>
    /// Set by MoveMap() when the bike nears a screen edge; Update then scrolls the camera each
    /// frame until the bike is back near the centre.
    /// </summary>
    private bool isMapMove = false;

    //地图位置信息
    public Vector3[] map1Vector;
    /// <summary>
    /// Euler rotations for the bike, paired by index with map1Vector.
    /// </summary>
    public Vector3[] map1Rote;

    /// <summary>
    /// Targets used instead of map1Vector when MoveMoto steps the bike back one level.
    /// </summary>
    public Vector3[] map1ReverseVector;
    public Vector3[] map1ReverseRote;

    /// <summary>
    /// Animation component added to the bike in CreateMoto; it holds ufoMove under the name "move".
    /// </summary>
    private Animation UFOAnim;
    /// <summary>
    /// 滑动相关变量
    /// </summary>
    private Vector2 first = Vector2.zero;
    private Vector2 second = Vector2.zero;
    /// <summary>
    /// False while the bike or UFO is travelling, which ignores drags and level clicks.
    /// </summary>
    private bool isMove = true;

    /// <summary>
    /// Indexed by touchLv / 10 - 1, so level 10 uses element 0 and level 20 uses element 1.
    /// </summary>
    public BossRac[] bossRac;
    /// <summary>
    /// 滑动function
    /// </summary>
    private void OnGUI()
    {
        if (isMove)
        {
            if (Event.current.type == EventType.mouseDown)
            {
                // A press on a UI widget not named "Button" sets first to zero; y = 0 then fails
                // the 15% height test, so that drag never scrolls the map.
                if (UICamera.isOverUI && UICamera.hoveredObject.name != "Button")
                {
                    first = new Vector2(0, 0);
                }
                else
                {
                    first = Event.current.mousePosition;
                }
            }
            if (Event.current.type == EventType.mouseDrag)
            {
                second = Event.current.mousePosition;
                // GUI mouse coordinates count y from the top, so drags that start in the top 15%
                // of the screen are ignored.
                if (first.y > Screen.height * 0.15f)
                {
                    // Dragging left gives a positive offset and moves the camera right. Copying
                    // second into first makes each drag event apply only the movement since the
                    // previous event.
                    MoveMap(first.x - second.x);
                    first = second;
                }
            }
            if (Event.current.type == EventType.mouseUp)
            {
                first = new Vector2(0, 0);
                second = new Vector2(0, 0);
            }
        }
    }


    public TweenPosition back;
    public TweenRotation title;

    /// <summary>
    /// 宽度比例
    /// </summary>
    private float screenScale = 1.0f;
    private void Awake()
    {
        // Width ratio that MoveMap uses to turn pixel drags into camera units.
        screenScale = Screen.width / GUIConfig.MaxWidth;
    }
    #region unity life cycle

    // Use this for initialization
    void Start()
    {
        //快速开始
        if (GameConfig.returnValue == 2)
        {
            isMove = true;
            // Quick start: AutoMove puts the bike on the previous level and animates it to the
            // current one.
            AutoMove();
        }
        else
        {
            if (GameConfig.returnValue == 1)
            {
                // Levels below levelCountInScene sit under mapBtn1 and the rest under mapBtn2. The
                // next level's child is looked up, e.g. currentLevel 3 finds "Level4", and its
                // animation runs unless it is locked.
                if (GameConfig.currentLevel < GameConfig.levelCountInScene)
                {
                    levelUi = mapBtn1.transform.FindChild("Level" + (GameConfig.currentLevel + 1)).GetComponent<LevelUI>();
                }
                else
                {
                    levelUi = mapBtn2.transform.FindChild("Level" + (GameConfig.currentLevel + 1)).GetComponent<LevelUI>();
                }
                if (levelUi.GetModel(GameConfig.currentLevel + 1).lvStar > LevelStatus.LOCK)
                {
                    levelUi.StartAnim();
                }

            }
            // Zero-duration tweens snap the bike to the current level's marker and heading.
            TweenRotation.Begin(player, 0, Quaternion.Euler(map1Rote[GameConfig.currentLevel - 1]));
            TweenPosition.Begin(player, 0, map1Vector[GameConfig.currentLevel - 1]);

            // Must run after the bike is placed, because the camera is centred on the bike.
            InitCameraPos();

            // While the newbie flag is set and fewer than 6 guide steps have run, the guide
            // advances one step. touchLv and a NOSTAR model are preset, so panels opened by the
            // guide show level 1.
            if (GameData.GetBool(GameKey.NewbieStatus.ToString(), true) && GameConfig.newbieIndex < 6)
            {
                GameConfig.newbieIndex++;
                newbie.StartNewbie();
                touchLv = 1;
                detailModel = new LevelModel(LevelStatus.NOSTAR, 0);
            }
        }

        // Cleared so that the next Start takes the normal path.
        GameConfig.returnValue = 0;

        // Marker effect placed under the bike at height 0.5.
        particle.SetActive(true);
        particle.transform.position = new Vector3(player.transform.position.x, 0.5f, player.transform.position.z);
    }


    // Update is called once per frame
    void Update()
    {

        if (isMapMove)
        {

            // Scrolls 300 * deltaTime drag-units per frame toward the bike, stopping once its
            // viewport x is within 0.4–0.6 or MoveMap refuses at a map end.
            if (mapCamera.WorldToViewportPoint(player.transform.position).x < 0.4f)
            {
                if (!MoveMap(-Time.deltaTime * 300))
                {
                    isMapMove = false;
                }
            }
            else if (mapCamera.WorldToViewportPoint(player.transform.position).x > 0.6f)
            {
                if (!MoveMap(Time.deltaTime * 300))
                {
                    isMapMove = false;
                }
            }
            else
            {
                isMapMove = false;
            }
        }

    }
    void OnEnable()
    {
        HomepageSoundManager.Instance.PlayMap();
        // Reads the saved level before CreateMoto, which places the bike using that level.
        GameConfig.currentLevel = GameData.Get<int>(GameKey.LevelIndex.ToString(), 1);
        if (player != null)
        {
            // The old bike is destroyed so a changed motorbike or rider choice is rebuilt.
            Destroy(player);
        }
        player = CreateMoto(GameConfig.motorbikeIndex, GameConfig.playerIndex);
        player.transform.parent = transform.FindChild("Map").transform;

        plant.InitMoto(player);
        if (mainCamera != null && mainCamera.gameObject.activeInHierarchy)
        {
            mainCamera.gameObject.SetActive(false);
        }
        if (mapCamera != null && !mapCamera.gameObject.activeInHierarchy)
        {
            mapCamera.gameObject.SetActive(true);
        }
        cgPlane.GetComponent<CGUI>().PlayCG(false);
        // Paired with UnRegister in OnDisable so Back is only hooked while the map is active.
        BackKeyEvent.Register(Back);
        ShowUI();
    }

    void OnDisable()
    {
        if (HomepageSoundManager.Instance != null)
        {
            HomepageSoundManager.Instance.PlayHome();
        }
        BackKeyEvent.UnRegister(Back);
        // showHomepage comes from the last HideUI call.
        homepagePlane.GetComponent<HomePageUI>().Show(showHomepage);
        if (mainCamera != null && !mainCamera.gameObject.activeInHierarchy)
        {
            mainCamera.gameObject.SetActive(true);
        }
        if (mapCamera != null && mapCamera.gameObject.activeInHierarchy)
        {
            mapCamera.gameObject.SetActive(false);
        }
        cgPlane.GetComponent<CGUI>().PlayCG(false);
        // The detail panel is collapsed and hidden, so it is not left open for the next visit.
        detail.transform.localScale = Vector3.zero;
        detail.SetActive(false);
    }
    #endregion
    public GameObject homepagePlane;
    #region 获得自己操作的对象
    public void LevelClick(GameObject obj)
    {
        if (isMove)
        {
            levelUi = obj.transform.parent.GetComponent<LevelUI>();
            // The clicked object's parent is named "LevelN"; e.g. "Level12" gives touchLv 12.
            touchLv = int.Parse(obj.transform.parent.name.Replace("Level", string.Empty));
            detailModel = levelUi.GetModel(touchLv);
            //关卡未解锁
            if (detailModel.lvStar == LevelStatus.LOCK)
            {
                return;
            }
            //等于之前解锁的当前关卡 ok
            if (touchLv == GameConfig.currentLevel)
            {
                //解锁
                if (detailModel.lvStar == LevelStatus.JEWEL)
                {
                    ShowUnlockUI();
                }
                else
                {
                    ShowLvDetail();
                }
            }
            //大于当前关卡6关:飞机
            else if (Mathf.Abs(touchLv - GameConfig.currentLevel) > 6)
            {
                isMove = false;
                GameConfig.currentLevel = touchLv;
                StartCoroutine(UFOMove());
            }
            //摩托车
            else
            {
                isMove = false;
                // A nearer target is reached one level per Move call. Move calls MoveMoto again
                // until currentLevel equals touchLv, e.g. 3 to 7 takes four steps.
                MoveMoto();
            } 
        }
    }
    #endregion

    public void ButtonClick(GameObject button)
    {
        // Only a button named "Back" is handled.
        switch (button.name)
        {
            case "Back":
                Back();
                break;
        }
    }
    void Back()
    {
        // Back does nothing while the newbie flag is still set.
        if (GameData.GetBool(GameKey.NewbieStatus.ToString(), true))
        {
            return;
        }
        cgPlane.GetComponent<CGUI>().PlayCG(true);
        HideUI(true);
    }

    #region 角色控制
    //下一关按钮时候调用
    public void MoveNext()
    {
        // Advances one level and moves straight to its marker. Because touchLv equals the new
        // level, Move ends by opening the detail panel.
        GameConfig.currentLevel++;
        touchLv = GameConfig.currentLevel;

        detailModel = GameDataManger.GetCurrentLevel(touchLv);
        StartCoroutine(Move(map1Vector[GameConfig.currentLevel - 1], map1Rote[GameConfig.currentLevel - 1]));
    }

    /// <summary>
    /// 快速开始的移动
    /// </summary>
    public void AutoMove()
    {
        // Needs currentLevel of at least 2, since index currentLevel - 2 is the previous level's
        // marker.
        TweenRotation.Begin(player, 0, Quaternion.Euler(map1Rote[GameConfig.currentLevel - 2]));
        TweenPosition.Begin(player, 0, map1Vector[GameConfig.currentLevel - 2]);

        InitCameraPos();

        // touchLv briefly holds the previous level so that touchLv + 1 finds the current level's
        // LevelUI. It is then set back to currentLevel for Move.
        touchLv = GameConfig.currentLevel - 1;
        if (touchLv < GameConfig.levelCountInScene)
        {
            levelUi = mapBtn1.transform.FindChild("Level" + (touchLv + 1)).GetComponent<LevelUI>();
        }
        else
        {
            levelUi = mapBtn2.transform.FindChild("Level" + (touchLv + 1)).GetComponent<LevelUI>();
        }
        detailModel = levelUi.GetModel(touchLv + 1);
        touchLv = GameConfig.currentLevel;
        // A level with lvStar above 0 is moved to directly; otherwise UnlockLevel plays its unlock
        // animation first.
        if (detailModel.lvStar > 0)
        {
            StartCoroutine(Move(map1Vector[GameConfig.currentLevel - 1], map1Rote[GameConfig.currentLevel - 1]));
        }
        else
        {
            StartCoroutine(UnlockLevel(levelUi));
        }
    }
    IEnumerator UnlockLevel(LevelUI level)
    {
        level.StartAnim();
        // Waits for the level's animation before the bike moves.
        yield return new WaitForSeconds(2f);
        StartCoroutine(Move(map1Vector[GameConfig.currentLevel - 1], map1Rote[GameConfig.currentLevel - 1]));
    }

    //用于地图点击事件 只能移动一关
    public void MoveMoto()
    {
        // Moves one level toward touchLv and does nothing if already there.
        particle.SetActive(false);
        if (GameConfig.currentLevel > touchLv)
        {
            GameConfig.currentLevel--;
            // After the decrement to L, the heading faces from the old marker, map1Vector[L],
            // toward map1Vector[L-1], and the target is the reverse marker.
            Vector3 rotation = Quaternion.LookRotation(map1Vector[GameConfig.currentLevel - 1] - map1Vector[GameConfig.currentLevel]).eulerAngles;
            StartCoroutine(Move(map1ReverseVector[GameConfig.currentLevel - 1], rotation));
        }
        else if (GameConfig.currentLevel < touchLv)
        {
            // The heading is taken before the increment, e.g. at level 4 it faces from
            // map1Vector[3] to map1Vector[4], and the bike then moves to map1Vector[4] as level 5.
            Vector3 rotation = Quaternion.LookRotation(map1Vector[GameConfig.currentLevel] - map1Vector[GameConfig.currentLevel - 1]).eulerAngles;
            GameConfig.currentLevel++;
            StartCoroutine(Move(map1Vector[GameConfig.currentLevel - 1], rotation));
        }
    }


    /// <summary>
    /// 移动地图，offset偏移量，返回是否可以移动
    /// </summary>
    /// <param name="offset"></param>
    /// <returns></returns>
    private bool MoveMap(float offset)
    {
        // Pixel offset to camera units, e.g. 160 px at screenScale 1 moves the camera 10 units.
        offset = offset / screenScale / 16.0f;

        mapCamera.transform.Translate(offset, 0, 0);
        // The move is tried first and undone if it goes past a limit. Moving left may not push the
        // first marker beyond 25% of the view; moving right may not pull the last marker inside
        // 75%. False means the camera did not move.
        if (offset < 0)
        {
            if (mapCamera.WorldToViewportPoint(map1Vector[0]).x > 0.25f)
            {
                mapCamera.transform.Translate(-offset, 0, 0);
                return false;
            }
        }
        else
        {
            if (mapCamera.WorldToViewportPoint(map1Vector[map1Vector.Length-1]).x<0.75f)
            {
                mapCamera.transform.Translate(-offset, 0, 0);
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// 创建摩托车
    /// </summary>
    /// <param name="motoIndex"></param>
    /// <param name="riderIndex"></param>
    /// <returns></returns>
    public GameObject CreateMoto(int motoIndex, int riderIndex)
    {
        // Prefab paths are the configured prefix plus the index.
        string riderPath = GameConfig.CharactorPrefabPath + riderIndex;
        string motoPath = GameConfig.MotoPrefabPath + motoIndex;


        GameObject _player = Resources.Load(riderPath) as GameObject;
        GameObject playerP = Instantiate(_player) as GameObject;

        GameObject motoTemp = Resources.Load(motoPath) as GameObject;
        defaultPos = map1Vector[GameConfig.currentLevel - 1];

        GameObject moto = Instantiate(motoTemp, defaultPos, Quaternion.identity) as GameObject;
        moto.transform.localScale = new Vector3(2.5f, 2f, 2.5f);
        Transform motoRiderPos = moto.transform.FindChild("MotoBody");

        // The rider is parented to the bike's "MotoBody" child at zero local offset.
        playerP.transform.parent = motoRiderPos;
        playerP.transform.localPosition = Vector3.zero;
        playerP.transform.localScale = Vector3.one;

        //车辆初始位置
        moto.transform.rotation = Quaternion.Euler(map1Rote[GameConfig.currentLevel - 1]);
        #region 销毁不需要的组件
        // Strips joints, colliders, rigidbodies and wheel scripts from the bike's direct children
        // so it only serves as a display model on the map.
        for (int i = 0; i < moto.transform.childCount; i++)
        {
            if (moto.transform.GetChild(i).GetComponent<ConfigurableJoint>()!=null)
            {
                Destroy(moto.transform.GetChild(i).GetComponent<ConfigurableJoint>());
            }
            if (moto.transform.GetChild(i).GetComponent<WheelCollider>()!=null)
            {
                Destroy(moto.transform.GetChild(i).GetComponent<WheelCollider>());
            }
            if (moto.transform.GetChild(i).GetComponent<MeshCollider>()!=null)
            {
                Destroy(moto.transform.GetChild(i).GetComponent<MeshCollider>());
            }
            if (moto.transform.GetChild(i).GetComponent<Rigidbody>()!=null)
            {
                Destroy(moto.transform.GetChild(i).GetComponent<Rigidbody>());
            }
            if (moto.transform.GetChild(i).GetComponent<CapsuleCollider>()!=null)
            {
                Destroy(moto.transform.GetChild(i).GetComponent<CapsuleCollider>());
            }
            if (moto.transform.GetChild(i).GetComponent<WheelCollision>()!=null)
            {
                Destroy(moto.transform.GetChild(i).GetComponent<WheelCollision>());
            }
        }
        // Removes the player collider and the body, recorder, audio and controller components.
        Destroy(moto.transform.FindChild("MotoBody").FindChild("PlayerCollider").gameObject);
        Destroy(moto.transform.FindChild("MotoBody").GetComponent<ModifyBodyCenter>());
        Destroy(moto.GetComponent<TransformRec>());
        Destroy(moto.GetComponent<AudioSource>());
        Destroy(moto.GetComponent<Motorcycle_Controller>());
        #endregion
        // The "move" clip is added without autoplay; MotoScale plays it.
        UFOAnim= moto.AddComponent<Animation>();
        UFOAnim.playAutomatically = false;
        UFOAnim.AddClip(ufoMove, "move");
        return moto;
    }

    public GameObject wonder;
    /// <summary>
    /// 关卡移动动画
    /// </summary>
    /// <param name="toPostion">位置</param>
    /// <param name="toRot">朝向</param>
    /// <returns></returns>
    IEnumerator Move(Vector3 toPostion, Vector3 toRot)
    {
        // The bike turns in 0.1 s, then travels for 0.5 s.
        particle.SetActive(false);

        TweenRotation.Begin(player, 0.1f, Quaternion.Euler(toRot));
        yield return new WaitForSeconds(0.1f);

        TweenPosition.Begin(player, 0.5f, toPostion);
        yield return new WaitForSeconds(0.5f);
        // On arrival the marker effect returns and a panel opens: the unlock panel for JEWEL, the
        // detail panel otherwise, with a boss effect first on every 10th level.
        if (GameConfig.currentLevel == touchLv)
        {
            particle.SetActive(true);
            particle.transform.position = new Vector3(player.transform.position.x, 0.5f, player.transform.position.z);

            if (detailModel.lvStar == LevelStatus.JEWEL)
            {
                ShowUnlockUI();
                isMove = true;
            }
            else if (touchLv % 10 == 0)
            {
                // Boss status key is the enum name plus the boss index, e.g. level 20 reads
                // BossStatus + "1". If it is false, the wonder object shows above and right of the
                // bike for 3 s.
                bool status = GameData.GetBool(GameKey.BossStatus.ToString() + ((touchLv / 10) - 1), false);
                if (status == false)
                {
                    wonder.SetActive(true);
                    wonder.transform.position = new Vector3(player.transform.position.x + 3, player.transform.position.y + 5, player.transform.position.z);

                    bossRac[touchLv / 10 - 1].Smoke();
                    yield return new WaitForSeconds(3f);
                    wonder.SetActive(false);

                }
                else
                {
                    bossRac[touchLv / 10 - 1].Smoke();
                }
                ShowLvDetail();
                isMove = true;
            }
            else
            {
                ShowLvDetail();
                isMove = true;
            }
        }
        else if (GameConfig.currentLevel < touchLv || GameConfig.currentLevel > touchLv)
        {
            // Not yet at touchLv: take the next one-level step. isMove stays false until the final
            // step arrives.
            MoveMoto();
        }
        // After each step, checks whether the camera needs to follow the bike.
        MoveMap();

    }

    /// <summary>
    /// 角色屏幕移动
    /// </summary>
    private void MoveMap()
    {
        float pos = mapCamera.WorldToViewportPoint(player.transform.position).x;
        // Outside the 18%–82% band the camera starts following; Update then brings the bike back
        // inside the 40%–60% band.
        if (pos < 0.18f || pos > 0.82f)
        {
            isMapMove = true;
        }
    }
    #endregion

    IEnumerator UFOMove()
    {
        // Saved so the bike's scale can be restored after it is hidden.
        Vector3 motoScale = player.transform.localScale;
        // The UFO starts at height 40 over the bike and drops to 16.
        ufo.transform.position = new Vector3(player.transform.position.x, 40, player.transform.position.z);
        TweenPosition.Begin(ufo.gameObject, 0.5f, new Vector3(ufo.transform.position.x, 16f, ufo.transform.position.z), true);
        yield return new WaitForSeconds(0.5f);

        isPlay = true;
        MotoScale();
        yield return new WaitForSeconds(1f);
        // The bike is shrunk to zero and hidden while the UFO carries it.
        TweenScale.Begin(player, 0, Vector3.zero);
        player.SetActive(false);
        particle.SetActive(false);

        // The bike is snapped to touchLv's marker; currentLevel was already set in LevelClick.
        TweenRotation.Begin(player, 0, Quaternion.Euler(map1Rote[touchLv - 1]));
        TweenPosition.Begin(player, 0, map1Vector[touchLv - 1]);
        TweenPosition.Begin(ufo.gameObject, 1f, new Vector3(player.transform.position.x, 16f, player.transform.position.z));

        yield return new WaitForSeconds(1f);
        //飞回去
        isPlay = false;
        player.SetActive(true);

        // The clip plays backward while the bike's scale is restored at the new marker.
        MotoScale();
        TweenScale.Begin(player, 0, motoScale);
        particle.transform.position = new Vector3(player.transform.position.x, 0.5f, player.transform.position.z);
        particle.SetActive(true);
        yield return new WaitForSeconds(1f);

        MoveMap();
        // The UFO rises back to height 40 before the arrival panels open.
        TweenPosition.Begin(ufo.gameObject, 0.5f, new Vector3(ufo.transform.position.x, 40, ufo.transform.position.z), true);
        yield return new WaitForSeconds(0.5f);
        if (GameConfig.currentLevel == touchLv)
        {
            if (detailModel.lvStar == LevelStatus.JEWEL)
            {
                ShowUnlockUI();
            }
            else if (touchLv % 10 == 0)
            {
                bool status = GameData.GetBool(GameKey.BossStatus.ToString()+((touchLv/10) - 1), false);
                if (status == false)
                {
                    wonder.SetActive(true);
                    wonder.transform.position = new Vector3(player.transform.position.x + 3, player.transform.position.y + 5, player.transform.position.z);

                    bossRac[touchLv / 10 - 1].Smoke();
                    yield return new WaitForSeconds(3f);
                    wonder.SetActive(false);

                }
                else
                {
                    bossRac[touchLv / 10 - 1].Smoke();
                }
                ShowLvDetail();
                isMove = true;
            }
            else
            {
                ShowLvDetail();
                isMove = true;
            }
        }
        // Input is re-enabled whichever branch ran.
        isMove = true;
    }

    /// <summary>
    /// 飞机动画控制
    /// </summary>
    private void MotoScale()
    {
        AnimationState aniState = UFOAnim["move"];
        if (aniState != null)
        {
            // Forward plays from time 0 at speed 1; backward starts at the clip's end with speed
            // -1.
            if (isPlay)
            {
                UFOAnim.Play(aniState.name);
                aniState.speed = 1;
                aniState.time = 0f;
            }
            else
            {
                UFOAnim.Play(aniState.name);
                aniState.speed = -1;
                aniState.time = aniState.length;
            }
        }
    }

    public void ShowUI()
    {
        title.ResetToBeginning();
        title.PlayForward();
        back.PlayForward();
    }
    /// <summary>
    /// Read by OnDisable to decide what HomePageUI.Show receives.
    /// </summary>
    private bool showHomepage = true;
    public void HideUI(bool showHome = true)
    {
        showHomepage = showHome;
        back.PlayReverse();
        title.PlayReverse();
        // Waits 1 s for the reversed tweens; deactivating the object then runs OnDisable.
        Invoke("HideObject", 1f);
    }

    void HideObject()
    {
        gameObject.SetActive(false);
    }
    #region ui相关

    // UI界面展现信息
    public GameObject detail;
    public GameObject unlock;
    public GameObject particle;

    public GameObject mapBtn1;
    public GameObject mapBtn2;
    public GameObject ufo;

    public GameObject cgPlane;
    public void ShowLvDetail()
    {
       
        // The panel gets the chosen level's model and number before it is activated.
        detail.GetComponent<LevelDetailUI>().model = detailModel;
        detail.GetComponent<LevelDetailUI>().levelValue = touchLv;
        detail.SetActive(true);
    }
    
    public void ShowUnlockUI()
    {
        unlock.GetComponent<LevelUnlockUI>().model = detailModel;
        unlock.GetComponent<LevelUnlockUI>().levelValue = touchLv;
        // The unlock panel also gets the clicked LevelUI.
        unlock.GetComponent<LevelUnlockUI>().levelUi = levelUi;
        unlock.SetActive(true);
    }
    /// <summary>
    /// 初始化摄像头位置
    /// </summary>
    private void InitCameraPos()
    {
        // The camera is centred on the bike, then nudged in steps of 30 drag-units until neither
        // map end shows past its 25% or 75% limit, or until MoveMap refuses a step.
        mapCamera.transform.position = new Vector3(player.transform.position.x, mapCamera.transform.position.y, mapCamera.transform.position.z);
        while (mapCamera.WorldToViewportPoint(map1Vector[0]).x > 0.25f)
        {
            if (!MoveMap(30.0f))
            {
               break;
            }
        }
        while (mapCamera.WorldToViewportPoint(map1Vector[map1Vector.Length-1]).x < 0.75f)
        {
            if (!MoveMap(-30.0f))
            {
                break;
            }
        }
    }

    #endregion
    public NewbieUI newbie;
    public AnimationClip ufoMove;


}
