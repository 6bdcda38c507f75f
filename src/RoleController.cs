/*
 * Drives one character on a CharacterController: a PLAYER reads axis, jump and mouse input, while
 * a FOLLOWPLAYER walks toward its _FollowTarget until it is within _AIKeepDis. Each Update runs
 * follow logic, the mouse-started sacrifice, gravity and then movement, in that order. applyMove
 * sets the isGrounded flag that the next frame's applyGravity reads. SetRoleAni is where animation
 * state, clips and _IsControll are switched together. Trigger contacts start death, pickups,
 * falling bridges or the rise of an altar or door, which Update then animates, and both death
 * paths report through _OnDeathCallback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Chooses which input and movement branches run; NONE is the zero value, so _RoleType holds it
/// until InitialRole is called, and NONE takes neither the PLAYER nor the FOLLOWPLAYER branches.
/// </summary>
public enum RoleType
{
    NONE = 0,
    PLAYER,              //玩家
    FOLLOWPLAYER,        //跟随玩家
};

/// <summary>
/// Logical animation state kept in _RoleAniState; JUMP_DOWN and JUMP_END are only entered from
/// applyGravity, since SetRoleAni does nothing for them.
/// </summary>
public enum RoleAniState
{
    STAND = 0,           //休闲
    RUN,                 //奔跑
    JUMP_BEGGIN,         //Jump起
    JUMP_DOWN,           //跳下去
    JUMP_END,            //Jump
    DEATH,               //死亡
    SACRIFICE,           //牺牲
    WARSHOP,             //祭拜
};

/// <summary>
/// RequireComponent makes Unity add a CharacterController along with this script, so the
/// GetComponent call in Awake finds one.
/// </summary>
[RequireComponent(typeof(CharacterController))]
public class RoleController : MonoBehaviour
{

    /// <summary>
    /// Clips set in the inspector; initialAudio gives each one its own AudioSource, so several can
    /// sound at once.
    /// </summary>
    public AudioClip walking;
    public AudioClip altarUP;
    public AudioClip changeRole;
    public AudioClip death;
    public AudioClip doorOpen;
    public AudioClip eatCube;
    public AudioClip eatCubeEffect;
    public AudioClip jumpEnd;

    AudioSource s_walking;
    AudioSource s_altarUP;
    AudioSource s_changeRole;
    AudioSource s_death;
    AudioSource s_doorOpen;
    AudioSource s_eatCube;
    AudioSource s_eatCubeEffect;
    AudioSource s_jumpEnd;

    [HideInInspector]
    public float _AIKeepDis = 4;          //需要跟随的距离

    [HideInInspector]
    public bool _IsControll = true;      //是否能控制角色

    //跟随主角追踪目标
    [HideInInspector]
    public RoleController _FollowTarget;

    [HideInInspector]
    public int _roleID;

    //死亡的回调
    public delegate void OnDeathCallback(RoleController role);
    /// <summary>
    /// Invoked with this role by OnSacrifice, and by waitDestroy one second after a ground hit;
    /// Unity defers Destroy to the end of the frame, so the object still exists inside the
    /// callback.
    /// </summary>
    public OnDeathCallback _OnDeathCallback;

    /// <summary>
    /// Child turned toward the input direction by UpdateBodyAngle, while the root transform takes
    /// the camera's yaw.
    /// </summary>
    public Transform _ModelRoot;
    public float _RunSpeed = 10f;
    public float _Gravity = 20f;
    public float _JumpForce = 10f;
    /// <summary>
    /// Units per second along y; it is reset to 0 while grounded, set to _JumpForce on a jump and
    /// reduced by _Gravity on each airborne frame.
    /// </summary>
    private float _VerticalSpeed = 0;

    private RoleAniState _RoleAniState;
    public Animation _RoleAni;

    private CharacterController _CharacterController;
    private RoleType _RoleType;

    /// <summary>
    /// Hidden template clones made in Start; OnSacrifice copies them, and both death paths destroy
    /// them along with the role.
    /// </summary>
    GameObject _SoulBoxEffect;
    GameObject _SoulBox;

    /// <summary>
    /// The altar or door rise works from these fields: AltarPos is the moving point, AltarStartPos
    /// is where it began, AltarType picks the object (0 altar, 1 door1, 2 door2) and altarDis is
    /// the height it climbs. isAltar is set on contact and isMoveAltarObj 1.1 seconds later, and
    /// Update moves the object only while both are true.
    /// </summary>
    private Vector3 AltarPos = Vector3.zero;
    private Vector3 AltarStartPos = Vector3.zero;
    private bool isAltar = false;
    private bool isMoveAltarObj = false;
    private int AltarType = 0;
    private float altarDis = 0;

    /// <summary>
    /// Last non-zero input direction, so the model keeps its facing when input stops.
    /// </summary>
    Vector3 lastAngle;
    /// <summary>
    /// Set on the first mouse press and never cleared, so the sacrifice can start only once per
    /// role.
    /// </summary>
    private bool _isChangeForCube = false;

    /// <summary>
    /// True for the first 0.2 seconds after the sacrifice click; during it applyGravity still runs
    /// and applyMove applies only vertical motion, so a role that is in the air keeps falling even
    /// though control is off.
    /// </summary>
    private bool _IsUseGravity = false;
    private bool isGrounded = false;
    public RoleAniState GetRoleAniState()
    {
        return _RoleAniState;
    }

    void Awake()
    {
        _CharacterController = GetComponent<CharacterController>();
        _RoleAniState = RoleAniState.STAND;
    }

    void Start()
    {
        // The loaded prefabs are cloned once and hidden; these clones are the templates
        // OnSacrifice copies.
        _SoulBox = (GameObject)GameObject.Instantiate(Resources.Load("Prefab/ChangeToCube/PersionCube"));
        _SoulBox.SetActive(false);
        _SoulBoxEffect = (GameObject)GameObject.Instantiate(Resources.Load("Prefab/ChangeToCube/Effect"));
        _SoulBoxEffect.SetActive(false);

        // Gives UpdateBodyAngle a direction to fall back on before any input arrives.
        lastAngle = transform.forward;

        initialAudio();
    }

    private void initialAudio()
    {
        // Eight sources added to this GameObject, so they are destroyed together with it.
        s_walking = gameObject.AddComponent<AudioSource>();
        s_altarUP = gameObject.AddComponent<AudioSource>();
        s_changeRole = gameObject.AddComponent<AudioSource>();
        s_death = gameObject.AddComponent<AudioSource>();
        s_doorOpen = gameObject.AddComponent<AudioSource>();
        s_eatCube = gameObject.AddComponent<AudioSource>();
        s_eatCubeEffect = gameObject.AddComponent<AudioSource>();
        s_jumpEnd = gameObject.AddComponent<AudioSource>();
        s_walking.clip = walking;
        s_altarUP.clip = altarUP;
        s_changeRole.clip = changeRole;
        s_death.clip = death;
        s_doorOpen.clip = doorOpen;
        s_eatCube.clip = eatCube;
        s_eatCubeEffect.clip = eatCubeEffect;
        s_jumpEnd.clip = jumpEnd;
    }

    //初始化角色
    public void InitialRole(RoleType type, int roleID)
    {
        // Until this is called, _RoleType is NONE, so neither player input nor following runs; a
        // PLAYER also becomes the camera's target.
        _roleID = roleID;
        _RoleType = type;

        switch (_RoleType)
        {
            case RoleType.PLAYER:
                CameraController.GetInstance()._Target = transform;
                break;
            case RoleType.FOLLOWPLAYER:
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Order matters: applyGravity reads the isGrounded flag set by the previous frame's applyMove,
    /// and applyMove then uses the _VerticalSpeed that applyGravity has just updated.
    /// </summary>
    void Update()
    {
        //跟随玩家丫
        AIFollowUpdate();

        //输入其他
        inputOtherUpdate();

        //应用重力
        applyGravity();

        //应用移动
        applyMove();

        // isMoveAltarObj turns true 1.1 seconds after contact, so the object stays still until
        // then.
        if (isAltar && isMoveAltarObj)
        {
            // Raises the tracked position 8 units per second; once it has risen past altarDis from
            // its start the object is snapped to its end spot and the move stops. With altarDis 35
            // that is about 4.4 seconds.
            AltarPos.y += (Time.deltaTime * 8);
            if (Vector3.Distance(AltarPos, AltarStartPos) > altarDis)
            {
                // The end spots are the origin for the altar and (0, -20, 0) for either door.
                switch (AltarType)
                {
                    case 0: GameLayoutInstance.GetInstance()._AltarObj.position = Vector3.zero; break;
                    case 1: GameLayoutInstance.GetInstance()._door1.position = new Vector3(0, -20, 0); break;
                    case 2: GameLayoutInstance.GetInstance()._door2.position = new Vector3(0, -20, 0); break;
                }
                isAltar = false;
                isMoveAltarObj = false;
            }
            else
            {
                // Until then the chosen object follows AltarPos, which keeps its x and z and only
                // gains height.
                switch (AltarType)
                {
                    case 0: GameLayoutInstance.GetInstance()._AltarObj.position = AltarPos; break;
                    case 1: GameLayoutInstance.GetInstance()._door1.position = AltarPos; break;
                    case 2: GameLayoutInstance.GetInstance()._door2.position = AltarPos; break;
                }
            }

        }

    }

    /// <summary>
    /// Starts the sacrifice when the left mouse button is held down and a controllable PLAYER is in
    /// control; it runs once, because _isChangeForCube stays set.
    /// </summary>
    void inputOtherUpdate()
    {
        //鼠标点击执行方法
        if (_IsControll && _RoleType == RoleType.PLAYER && Input.GetMouseButton(0) && !_isChangeForCube)
        {
            _isChangeForCube = true;
            _IsUseGravity = true;
            SetRoleAni(RoleAniState.SACRIFICE);
            // The change sound plays 0.8 seconds after the click, and gravity stays on for only
            // the first 0.2 seconds.
            StartCoroutine(delayPlayChangeRole());
            StartCoroutine(delayDown(0.2f));
            // A new SwitchCamera is added to the camera here; SetShakeCamera waits 0.8 seconds,
            // shakes for 1.2 seconds and then calls OnSacrifice, about 2 seconds after the click.
            SwitchCamera _SwitchCamera = CameraController.GetInstance().gameObject.AddComponent<SwitchCamera>();
            _SwitchCamera.SetShakeCamera(1.2f, 0.8f, OnSacrifice);
        }
    }

    IEnumerator delayPlayChangeRole()
    {
        yield return new WaitForSeconds(0.8f);
        if (!s_changeRole.isPlaying)
        {
            s_changeRole.Play();
        }
    }

    /// <summary>
    /// Ends the gravity window; after that, applyMove returns early while _IsControll is false.
    /// </summary>
    IEnumerator delayDown(float time)
    {
        yield return new WaitForSeconds(time);
        _IsUseGravity = false;
    }

    /// <summary>
    /// Puts a copy of the cube and its effect at the role's spot, 1.1 units up and with the role's
    /// rotation. It then makes the camera look at its target, destroys the role and both templates,
    /// and reports the death.
    /// </summary>
    void OnSacrifice()
    {
        GameObject _player_sacrifice = GameObject.Instantiate<GameObject>(_SoulBox);
        GameObject _player_sacrificeEffect = GameObject.Instantiate<GameObject>(_SoulBoxEffect);
        // Parenting the effect to the cube makes the two move and be destroyed together.
        _player_sacrificeEffect.transform.parent = _player_sacrifice.transform;
        _player_sacrifice.transform.position = transform.position + Vector3.up * 1.1f;
        _player_sacrifice.transform.rotation = transform.rotation;
        _player_sacrifice.transform.localScale = Vector3.one;
        _player_sacrifice.SetActive(true);
        _player_sacrificeEffect.SetActive(true);
        CameraController.GetInstance()._isLookTarget = true;
        _IsControll = false;

        Destroy(gameObject);
        Destroy(_SoulBox);
        Destroy(_SoulBoxEffect);
        if (_OnDeathCallback != null)
        {
            _OnDeathCallback(this);
        }
    }

    /// <summary>
    /// 应用重力
    /// </summary>
    void applyGravity()
    {
        // Runs while the role is controllable or during the sacrifice's gravity window; a follower
        // does its own gravity in Move instead.
        if (_IsControll || _IsUseGravity) {

            if (isGrounded)
            {

                // On landing, any jump clip still playing is cut to idle.
                if (_RoleAni.IsPlaying("jump_begin") || _RoleAni.IsPlaying("jump_end"))
                {
                    _RoleAni.Play("idle");
                    _RoleAniState = RoleAniState.STAND;
                }

                // While the camera is not in look-at mode, a grounded frame clears the frame times
                // and the camera and role position lists and adds the current position to
                // _LastEffectivePos. Airborne frames append to those lists, so between landings
                // they hold one entry per frame spent in the air.
                if (!CameraController.GetInstance()._isLookTarget)
                {
                    GameLayoutInstance.GetInstance()._delayTime.Clear();
                    GameLayoutInstance.GetInstance()._CameraRecordPosList.Clear();
                    GameLayoutInstance.GetInstance()._RoleRecordPosList.Clear();
                    GameLayoutInstance.GetInstance()._LastEffectivePos.Add(transform.position);
                }
                // Resetting to 0 keeps speed from building up while standing; a jump then sets it
                // to _JumpForce, and applyMove uses that value in the same frame.
                _VerticalSpeed = 0;
                switch (_RoleType)
                {
                    case RoleType.PLAYER:
                        // GetButton is true on every frame the button is held, so holding it down
                        // jumps again on each landing.
                        if (Input.GetButton("Jump"))
                        {
                            SetRoleAni(RoleAniState.JUMP_BEGGIN);
                            _VerticalSpeed = _JumpForce;
                        }
                        break;
                    case RoleType.FOLLOWPLAYER:
                        break;
                    default:
                        break;
                }
            }
            else
            {
                if (!CameraController.GetInstance()._isLookTarget)
                {
                    GameLayoutInstance.GetInstance()._delayTime.Add(Time.deltaTime);
                    GameLayoutInstance.GetInstance()._CameraRecordPosList.Add(CameraController.GetInstance().transform.position);
                    GameLayoutInstance.GetInstance()._RoleRecordPosList.Add(transform.position);
                }

                // Example: with _Gravity 20 at 60 fps, 0.33 units/s is taken off each frame. Move
                // is given this speed times deltaTime.
                _VerticalSpeed -= _Gravity * Time.deltaTime;

                // The falling clip starts once jump_begin has finished, and the landing clip and
                // sound start when jump_down ends, even if the role is still in the air.
                if (_RoleAniState == RoleAniState.JUMP_BEGGIN && !_RoleAni.IsPlaying("jump_begin") && !_RoleAni.IsPlaying("jump_down"))
                {
                    _RoleAni.Play("jump_down");
                    _RoleAniState = RoleAniState.JUMP_DOWN;
                }
                else if (_RoleAniState == RoleAniState.JUMP_DOWN && !_RoleAni.IsPlaying("jump_down"))
                {
                    if (!s_jumpEnd.isPlaying)
                    {
                        s_jumpEnd.Play();
                    }
                    _RoleAni.Play("jump_end");
                    _RoleAniState = RoleAniState.JUMP_END;
                }
            }

        } 
    }

    void applyMove()
    {
        // During the sacrifice's gravity window only vertical motion is applied, and the early
        // return skips input.
        if (_IsUseGravity) {
            Vector3 moveDir = transform.rotation * Vector3.zero + new Vector3(0, _VerticalSpeed * Time.deltaTime, 0);
            _CharacterController.Move(moveDir);
            return;
        }

        // Once the worship clip has ended, control comes back before the check below, so the role
        // can move again in this same frame.
        if (_RoleAniState == RoleAniState.WARSHOP && !_RoleAni.IsPlaying("warshop_normal"))
        {
            _IsControll = true;
        }

        if (_IsControll == false) {
            return;
        }
        Vector3 input = Vector3.zero;
        switch (_RoleType)
        {
            case RoleType.PLAYER:

                // Axis values run from -1 to 1 and are scaled by _RunSpeed, so full right gives an
                // x of 10 units per second with the default speed. The body turns toward this
                // vector before it is scaled by deltaTime.
                input.x += _RunSpeed * Input.GetAxis("Horizontal");
                input.z += _RunSpeed * Input.GetAxis("Vertical");
                UpdateBodyAngle(input);
                // At 60 fps that 10 becomes about 0.17 units for this frame.
                input *= Time.deltaTime;
                break;
            case RoleType.FOLLOWPLAYER:

                break;
            default:
                break;
        }

        // Any input plays the walking loop at pitch 1.5 and sets the root to the camera's yaw _X,
        // so the move below is relative to the camera's heading.
        if (input != Vector3.zero)
        {
            if (!s_walking.isPlaying)
            {
                s_walking.Play();
            }
            s_walking.pitch = 1.5f;
            SetRoleAni(RoleAniState.RUN);
            transform.rotation = Quaternion.Euler(new Vector3(0, CameraController.GetInstance()._X, 0));
        }
        else
        {
            // With no input, a worshipping role keeps its clip; returning here also skips the move
            // and the ground check for this frame.
            if (_RoleAniState == RoleAniState.WARSHOP)
            {
                return;
            }
            SetRoleAni(RoleAniState.STAND);
        }

        switch (_RoleType)
        {
            case RoleType.PLAYER:
                // The horizontal input is turned by the root's rotation, and the vertical part is
                // added without rotation.
                Vector3 moveDir = transform.rotation * input + new Vector3(0, _VerticalSpeed * Time.deltaTime, 0);
                _CharacterController.Move(moveDir);

                // isGrounded is refreshed only here, after a PLAYER moves.
                isGrounded = GroundCheck();
                break;
            case RoleType.FOLLOWPLAYER:
                break;
            default:
                break;
        }

    }

    /// <summary>
    /// Casts 0.4 units down from 0.1 above the pivot, so the ray reaches 0.3 below it. A hit counts
    /// only if the dot product of its normal with up is above 0.15, which means slopes of about 81
    /// degrees or less.
    /// </summary>
    private bool GroundCheck()
    {

        // The drawn line covers the same span as the cast and shows only in the Scene view.
        Debug.DrawLine(transform.position + Vector3.up * 0.1f, transform.position + Vector3.up * (-0.3f));

        RaycastHit hit;
        var result = Physics.Raycast(transform.position + Vector3.up * 0.1f, Vector3.up * (-1), out hit, 0.4f);
        if (!result)
        {
            return false;
        }
        else
        {
            if (Vector3.Dot(hit.normal, Vector3.up) <= 0.15f)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Eases _ModelRoot toward the direction by a fraction of 6 times deltaTime per frame, about
    /// 0.1 at 60 fps, instead of snapping. A zero direction reuses lastAngle, so LookRotation never
    /// gets a zero vector.
    /// </summary>
    void UpdateBodyAngle(Vector3 dir)
    {
        Vector3 a = dir == Vector3.zero ? lastAngle : dir;
        lastAngle = a;

        _ModelRoot.localRotation = Quaternion.Lerp(_ModelRoot.localRotation, Quaternion.LookRotation(a), 6 * Time.deltaTime);
    }

    /// <summary>
    /// Maps keys to a yaw in degrees. The checks run in order and later ones overwrite earlier
    /// ones, so diagonals beat single keys and arrow keys beat WASD. W with D gives 45, and with no
    /// key pressed it returns 0.
    /// </summary>
    float getInputDirAngle()
    {
        float dirAngle = 0.0f;

        if (Input.GetKey(KeyCode.W))
        {
            dirAngle = 0.0f;
        }
        if (Input.GetKey(KeyCode.D))
        {
            dirAngle = 90.0f;
        }

        if (Input.GetKey(KeyCode.A))
        {
            dirAngle = -90.0f;
        }

        if (Input.GetKey(KeyCode.S))
        {
            dirAngle = 180.0f;
        }

        if (Input.GetKey(KeyCode.W) && Input.GetKey(KeyCode.A))
        {
            dirAngle = -45.0f;
        }

        if (Input.GetKey(KeyCode.W) && Input.GetKey(KeyCode.D))
        {
            dirAngle = 45.0f;
        }

        if (Input.GetKey(KeyCode.S) && Input.GetKey(KeyCode.A))
        {
            dirAngle = -135.0f;
        }

        if (Input.GetKey(KeyCode.S) && Input.GetKey(KeyCode.D))
        {
            dirAngle = 135.0f;
        }

        if (Input.GetKey(KeyCode.UpArrow))
        {
            dirAngle = 0.0f;
        }

        if (Input.GetKey(KeyCode.RightArrow))
        {
            dirAngle = 90.0f;
        }

        if (Input.GetKey(KeyCode.LeftArrow))
        {
            dirAngle = -90.0f;
        }

        if (Input.GetKey(KeyCode.DownArrow))
        {
            dirAngle = 180.0f;
        }

        if (Input.GetKey(KeyCode.UpArrow) && Input.GetKey(KeyCode.LeftArrow))
        {
            dirAngle = -45.0f;
        }

        if (Input.GetKey(KeyCode.UpArrow) && Input.GetKey(KeyCode.RightArrow))
        {
            dirAngle = 45.0f;
        }

        if (Input.GetKey(KeyCode.DownArrow) && Input.GetKey(KeyCode.LeftArrow))
        {
            dirAngle = -135.0f;
        }

        if (Input.GetKey(KeyCode.DownArrow) && Input.GetKey(KeyCode.RightArrow))
        {
            dirAngle = 135.0f;
        }

        return dirAngle;
    }

    /// <summary>
    /// 取得角色本地方向朝前(移动方向)
    /// </summary>
    /// <returns>The forward dir.</returns>
    public Vector3 GetForwardDir()
    {
        // Always _RunSpeed along local z and nothing else, for example (0, 0, 10) with the default
        // speed.
        Vector3 moveDir = Vector3.zero;

        moveDir.z += _RunSpeed * 1;

        return moveDir;
    }

    /// <summary>
    /// 移动
    /// </summary>
    public void Move(Vector3 dir)
    {
        if (_FollowTarget == null)
        {
            return;
        }

        // Move applies its own gravity: SetRoleAni clears _IsControll for a follower, so
        // applyGravity does not run for it.
        _VerticalSpeed -= _Gravity * Time.deltaTime;

        // dir is local here; with AIFollowUpdate's zero it is just the forward speed, and the
        // later rotation turns it into world space.
        dir = GetForwardDir() + transform.rotation * dir;

        dir *= Time.deltaTime;

        //朝向前方
        Vector3 direction = transform.position;
        // Using the target's height makes the look vector level, so the follower turns only around
        // y.
        direction.y = _FollowTarget.transform.position.y;
        transform.rotation = Quaternion.LookRotation(_FollowTarget.transform.position - direction);

        //如果角色停下了,则自己停下
        if (_FollowTarget.GetRoleAniState() == RoleAniState.STAND)
        {
            // Mirrors the target, standing when it stands and running otherwise.
            SetRoleAni(RoleAniState.STAND);
        }
        else
        {
            SetRoleAni(RoleAniState.RUN);
        }

        // A follower moves only when it is beyond _AIKeepDis: with the default 4, one that is 6
        // units away closes in at _RunSpeed and stops once it is within 4.
        if (Vector3.Distance(transform.position, _FollowTarget.transform.position) > _AIKeepDis)
        {
            Vector3 moveDir = transform.rotation * dir + new Vector3(0, _VerticalSpeed * Time.deltaTime, 0);
            _CharacterController.Move(moveDir);
        }
    }

    /// <summary>
    /// 跟随策略
    /// </summary>
    public void AIFollowUpdate()
    {
        // Only followers are driven here, each frame with no extra offset.
        if (_RoleType != RoleType.FOLLOWPLAYER)
        {
            return;
        }
        Move(Vector3.zero);
    }

    /// <summary>
    /// 设置动画
    /// </summary>
    /// <param name="state">State.</param>
    public void SetRoleAni(RoleAniState state)
    {
        // Switches animation, state and control together. STAND and RUN give control back to a
        // PLAYER and take it from a follower, while DEATH, SACRIFICE and WARSHOP take it away.
        // JUMP_DOWN and JUMP_END do nothing here, because applyGravity plays those clips itself.
        switch (state)
        {
            case RoleAniState.STAND:
                _IsControll = (_RoleType == RoleType.FOLLOWPLAYER) == false;
                // STAND and RUN do not cut short a jump that is starting, or a falling or landing
                // clip that is playing.
                if (_RoleAniState != RoleAniState.JUMP_BEGGIN && !_RoleAni.IsPlaying("jump_down") && !_RoleAni.IsPlaying("jump_end"))
                {
                    _RoleAni.Play("idle");
                    _RoleAniState = RoleAniState.STAND;
                }
                break;
            case RoleAniState.RUN:
                _IsControll = (_RoleType == RoleType.FOLLOWPLAYER) == false;
                // The extra check on run keeps a run clip that is already playing from restarting
                // on every frame.
                if (_RoleAniState != RoleAniState.JUMP_BEGGIN && !_RoleAni.IsPlaying("jump_down") && !_RoleAni.IsPlaying("jump_end") && !_RoleAni.IsPlaying("run"))
                {
                    _RoleAni["run"].speed = 2.5f;
                    _RoleAni.Play("run");
                    _RoleAniState = RoleAniState.RUN;
                }

                break;
            case RoleAniState.JUMP_BEGGIN:
                // jump_down's speed is set here too, ahead of applyGravity playing it.
                _RoleAni["jump_begin"].speed = 2;
                _RoleAni["jump_down"].speed = 2;
                _RoleAni.Play("jump_begin");
                _RoleAniState = RoleAniState.JUMP_BEGGIN;
                break;
            case RoleAniState.JUMP_DOWN:
                break;
            case RoleAniState.JUMP_END:
                break;
            case RoleAniState.DEATH:
                _RoleAni["death_sand"].speed = 1.5f;
                _RoleAni.Play("death_sand");
                _RoleAniState = RoleAniState.DEATH;
                _IsControll = false;
                if (!s_death.isPlaying)
                {
                    s_death.Play();
                }
                break;
            case RoleAniState.SACRIFICE:
                _RoleAni.Play("sacrifice");
                _RoleAniState = RoleAniState.SACRIFICE;
                _IsControll = false;
                break;
            case RoleAniState.WARSHOP:
                // The role returns to STAND after 3.3 seconds through delayStand, and applyMove
                // gives control back as soon as warshop_normal stops.
                StartCoroutine(delayStand());
                _RoleAni.Play("warshop_normal");
                _RoleAniState = RoleAniState.WARSHOP;
                _IsControll = false;
                break;
            default:
                break;
        }
    }

    IEnumerator delayStand()
    {
        yield return new WaitForSeconds(3.3f);
        SetRoleAni(RoleAniState.STAND);
    }

    void OnTriggerEnter(Collider other)
    {
        // Acts on the other collider's tag; tags not listed are ignored.
        switch (other.tag)
        {
            case "Ground":
                {
                    // A Ground-tagged trigger kills the role, and OnDeath ignores any repeat
                    // contact.
                    OnDeath();
                    break;
                }
            case "Prop":
                {
                    if (!s_eatCubeEffect.isPlaying)
                    {
                        s_eatCubeEffect.Play();
                    }

                    if (!s_eatCube.isPlaying)
                    {
                        s_eatCube.Play();
                    }

                    // The pickup is destroyed at once, and the spawned effect is destroyed one
                    // second later.
                    GameObject _Effect = (GameObject)GameObject.Instantiate(Resources.Load("Prefab/Effects/CollectSouls"));
                    _Effect.transform.position = other.transform.position;
                    Destroy(other.gameObject);
                    StartCoroutine(waitDestroyEffect(_Effect, 1));
                    break;
                }
            case "BrokenBridge":
                {
                    // Adding a Rigidbody hands the bridge piece to physics, so with default
                    // settings it falls.
                    other.gameObject.AddComponent<Rigidbody>();
                    break;
                }
            case "Altar":
                {
                    // Both points start at the altar's position; only AltarPos rises, so the
                    // distance between them is how far it has climbed.
                    AltarPos = GameLayoutInstance.GetInstance()._AltarObj.position;
                    AltarStartPos = AltarPos;
                    isAltar = true;
                    _IsControll = false;
                    SetRoleAni(RoleAniState.WARSHOP);
                    SwitchCamera _SwitchCamera = CameraController.GetInstance().gameObject.AddComponent<SwitchCamera>();
                    // An Altar trigger whose name lacks doorTrigger raises the altar 35 units and
                    // switches the music. Door triggers raise door1 when the name is doorTrigger1
                    // and door2 for any other name, by 20 units each.
                    if (!other.gameObject.name.Contains("doorTrigger"))
                    {
                        if (!s_altarUP.isPlaying)
                        {
                            s_altarUP.Play();
                        }
                        AltarType = 0;
                        altarDis = 35;
                        // Destroying the trigger keeps this role from starting the same rise
                        // twice.
                        Destroy(other.gameObject);
                        GameLayoutInstance.GetInstance().SetBackGroundMusic2();
                        // The rise starts after 1.1 seconds and the shake runs from 1.5 to 5.5
                        // seconds, ending about when the 35-unit climb does (1.1 plus 4.4).
                        StartCoroutine(delayMoveAltarObj(1.1f));
                        _SwitchCamera.SetShakeCamera(4f, 1.5f);
                    }
                    else
                    {
                        if (!s_doorOpen.isPlaying)
                        {
                            s_doorOpen.Play();
                        }
                        altarDis = 20;
                        AltarType = other.gameObject.name == "doorTrigger1" ? 1 : 2;
                        Destroy(other.gameObject);
                        StartCoroutine(delayMoveAltarObj(1.1f));
                        _SwitchCamera.SetShakeCamera(4f, 1.5f);
                    }
                    break;
                }
            default:
                break;
        }
    }

    IEnumerator delayMoveAltarObj(float time)
    {
        yield return new WaitForSeconds(time);
        isMoveAltarObj = true;
    }

    /// <summary>
    /// Keeps a second Ground contact during the one-second wait from starting the death again.
    /// </summary>
    bool isTriggerGround = false;
    void OnDeath()
    {
        if (isTriggerGround)
        {
            return;
        }
        isTriggerGround = true;
        CameraController.GetInstance()._isLookTarget = true;
        _IsControll = false;
        SetRoleAni(RoleAniState.DEATH);
        // After one second, waitDestroy reports the death and then destroys the role and its
        // templates.
        StartCoroutine(waitDestroy(gameObject, 1f));
    }

    IEnumerator waitDestroy(GameObject go, float time)
    {
        yield return new WaitForSeconds(time);
        if (_OnDeathCallback != null)
        {
            _OnDeathCallback(this);
        }
        Destroy(go.gameObject);
        Destroy(_SoulBox);
        Destroy(_SoulBoxEffect);
    }

    /// <summary>
    /// Removes a pickup effect after the given number of seconds.
    /// </summary>
    IEnumerator waitDestroyEffect(GameObject go, float time)
    {
        yield return new WaitForSeconds(time);
        Destroy(go.gameObject);
    }

    void OnTriggerExit(Collider other)
    {
    }
}
