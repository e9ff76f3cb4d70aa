/*
 * Turns keyboard input, cross-platform input or AI commands into per-frame movement axes and
 * latched button flags that animator state behaviours read. OnEnable hands itself to every
 * CustomSMB on the Animator, which Awake must already have fetched. Update sets the axes, clears
 * the momentary flags if a physics step has run since the last clear, then sets new flags from
 * input. FixedUpdate requests that clear, so a press survives until the next physics step has seen
 * it. Weapon choice is expressed as one ItemNDown flag per slot, and LastInputAt records the time
 * of the latest input.
 */
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;
public class SetupAndUserInput : MonoBehaviour
{
    public bool IsAI;
    public LayerMask groundLayer;
    public float HorizontalMovement;
    public float VerticalMovement;
    public bool Aiming;
    public Transform Locking;

    PlayerAtts PA;
    public bool AI_SetAiming;
    public GameObject Body;
    [HideInInspector] public float Startheight;
    /// <summary>
    /// Index into PlayerAtts.Guns of the selected weapon. It starts at 1, so the first cycle
    /// selects index 2, or index 0 when there are two guns or fewer.
    /// </summary>
    private int CurrentSelectedWeapon = 1;
    public bool InputEnabled = true;
    public Transform cameraRig;
    public Transform mainCamera;
    Animator m_Animator;
    public bool m_JumpDown;
    public bool m_DrawDown;
    public bool m_FirePress;
    public bool m_Fire2Press;
    public bool m_CrouchDown;
    public bool m_ReloadDown;
    public bool m_MenuDown;
    public bool m_CoverDown;
    public bool m_UseDown;
    public bool m_DropDown;
    public bool m_Item1;
    public bool m_Item2;
    public bool m_Item3;
    public bool m_Item4;
    public bool m_Item5;
    public bool m_Item6;
    public bool m_Item7;
    public bool m_Item8;
    public bool m_Item9;
    public bool m_Item10;
    /// <summary>
    /// Set by FixedUpdate and consumed by the next Update to clear the momentary buttons.
    /// </summary>
    public bool m_ResetButtons;
    public float Horizontal { get; private set; }
    public float Vertical { get; private set; }
    /// <summary>
    /// Time.time of the most recent input of any kind, refreshed by both the player and AI paths.
    /// </summary>
    public float LastInputAt { get; private set; }
    public bool CoverDown { get { return m_CoverDown; } private set { m_CoverDown = value; } }
    public bool JumpDown { get { return m_JumpDown; } private set { m_JumpDown = value; } }
    public bool DrawDown { get { return m_DrawDown; } private set { m_DrawDown = value; } }
    public bool CrouchDown { get { return m_CrouchDown; } private set { m_CrouchDown = value; } }
    public bool FirePress { get { return m_FirePress; } private set { m_FirePress = value; } }
    public bool Fire2Press { get { return m_Fire2Press; } private set { m_Fire2Press = value; } }
    public bool ReloadDown { get { return m_ReloadDown; } private set { m_ReloadDown = value; } }
    public bool MenuDown { get { return m_MenuDown; } private set { m_MenuDown = value; } }
    public bool UseDown { get { return m_UseDown; } private set { m_UseDown = value; } }
    public bool Item1Down { get { return m_Item1; } private set { m_Item1 = value; } }
    public bool Item2Down { get { return m_Item2; } private set { m_Item2 = value; } }
    public bool Item3Down { get { return m_Item3; } private set { m_Item3 = value; } }
    public bool Item4Down { get { return m_Item4; } private set { m_Item4 = value; } }
    public bool Item5Down { get { return m_Item5; } private set { m_Item5 = value; } }
    public bool Item6Down { get { return m_Item6; } private set { m_Item6 = value; } }
    public bool Item7Down { get { return m_Item7; } private set { m_Item7 = value; } }
    public bool Item8Down { get { return m_Item8; } private set { m_Item8 = value; } }
    public bool Item9Down { get { return m_Item9; } private set { m_Item9 = value; } }
    public bool Item10Down { get { return m_Item10; } private set { m_Item10 = value; } }

    void Awake()
    {
        Startheight = transform.position.y;
        PA = GetComponent<PlayerAtts>();
        m_Animator = GetComponent<Animator>();
        // Falls back to the camera tagged MainCamera when none is assigned.
        if (!mainCamera)
            mainCamera = Camera.main.transform;
    }

    void OnEnable()
    {
        // Every CustomSMB gets this component and its Init call, so each can read the flags below.
        var behaviours = m_Animator.GetBehaviours<CustomSMB>();
        for (int i = 0; i < behaviours.Length; i++)
        {
            behaviours[i].userInput = this;
            behaviours[i].Init(m_Animator);
        }
        // Starts the idle clock when the component is enabled.
        LastInputAt = Time.time;
    }
    public void ShowInventory()
    {
        // Raises the menu flag; SetMenuDownVar lowers it again.
        MenuDown = true;
        LastInputAt = Time.time;
    }

    public void SetItemsFalse()
    {
        // Clears all ten slot flags so only one weapon selection is pending.
        Item1Down = Item2Down = Item3Down = Item4Down = Item5Down = Item6Down = Item7Down = Item8Down = Item9Down = Item10Down = false;
    }
    public void SwitchWeapon(GameObject Wep = null)
    {
        SetItemsFalse();

        if (Wep != null)
        {
            // Matches by object name. If several guns share the name the last one wins, and with
            // no match the selection is unchanged.
            for (int i = 0; i < PA.Guns.Count; i++)
                if (Wep.name == PA.Guns[i].name)
                    CurrentSelectedWeapon = i;
        }
        else
        {
            // Cycles forward; for example, with three guns index 2 becomes 3 and wraps to 0.
            CurrentSelectedWeapon++;
            if (CurrentSelectedWeapon >= PA.Guns.Count)
                CurrentSelectedWeapon = 0;
        }
        Debug.Log("|" + CurrentSelectedWeapon + "|");

        // Index 0 maps to Item1Down, up through index 9 to Item10Down; a gun at index 10 or more
        // raises no flag.
        if (CurrentSelectedWeapon == 0)
            Item1Down = true;
        if (CurrentSelectedWeapon == 1)
            Item2Down = true;
        if (CurrentSelectedWeapon == 2)
            Item3Down = true;
        if (CurrentSelectedWeapon == 3)
            Item4Down = true;
        if (CurrentSelectedWeapon == 4)
            Item5Down = true;
        if (CurrentSelectedWeapon == 5)
            Item6Down = true;
        if (CurrentSelectedWeapon == 6)
            Item7Down = true;
        if (CurrentSelectedWeapon == 7)
            Item8Down = true;
        if (CurrentSelectedWeapon == 8)
            Item9Down = true;
        if (CurrentSelectedWeapon == 9)
            Item10Down = true;
				
		LastInputAt = Time.time;
    }

    public void AI_FireBurst()
    {
        // Held until AI_StopBurst, since the button reset skips FirePress for AI.
        FirePress = true;
		LastInputAt = Time.time;
    }
    public void AI_StopBurst()
    {
        FirePress = false;
    }
    public void SetMenuDownVar()
    {
        MenuDown = false;
		LastInputAt = Time.time;
    }
    public void DisableAiAim()
    {
        // Undoes everything AI_SetAiming turns on in Update.
        AI_SetAiming = Aiming = DrawDown = Fire2Press = false;
		LastInputAt = Time.time;
    }
    void Update()
    {
        if (!IsAI)
        {
            // Axes read zero while input is disabled or the game is paused.
            if (InputEnabled && !MainManager.instance.Paused)
            {
                Horizontal = CrossPlatformInputManager.GetAxis("HorizontalMove");
                Vertical = CrossPlatformInputManager.GetAxis("VerticalMove");
            }
            else
            {
                Horizontal = 0;
                Vertical = 0;
            }
        }
        else
        {
            Horizontal = HorizontalMovement;
            Vertical = VerticalMovement;
            // One-shot request: consumed here and turned into the same three flags the Aim button
            // sets.
            if (AI_SetAiming)
            {
                AI_SetAiming = false;
                Aiming = true;
                DrawDown = true;
                Fire2Press = true;
                LastInputAt = Time.time;
            }
        }
        // Any non-zero axis counts as activity.
        if (Horizontal != 0 || Vertical != 0)
        {
            LastInputAt = Time.time;
        }
        if (m_ResetButtons)
        {
            m_ResetButtons = false;
            JumpDown = false;
            CrouchDown = false;
            if (!IsAI)
                FirePress = false;
            ReloadDown = false;
            CoverDown = false;
            UseDown = false;
        }
        // Buttons are read only for the player, with input enabled and the game not paused; AI
        // flags come from the public methods and fields.
        if (!IsAI && InputEnabled && !MainManager.instance.Paused)
        {
            // Jump is read twice, as held through the cross-platform manager and as pressed
            // through Input; either raises the flag.
            if (CrossPlatformInputManager.GetButton("Jump"))
            {
                JumpDown = true;
                LastInputAt = Time.time;
            } 

            if (CrossPlatformInputManager.GetButtonDown("SwitchWeapon"))
                ShowInventory();


            if (CrossPlatformInputManager.GetButton("Fire"))
            {
                FirePress = true;
                LastInputAt = Time.time;
            }
            // Aim toggles. The first press raises Aiming, DrawDown and Fire2Press. The next press
            // lowers them, and if an object named Menu exists it also raises the menu flag.
            if (CrossPlatformInputManager.GetButtonDown("Aim"))
            {
                if (!Aiming)
                {
                    Aiming = true;
                    DrawDown = true;
                    Fire2Press = true;
                    // In tutorial mode the second control hint is shown while aiming and hidden
                    // afterwards.
                    if (MainManager.instance.Tutorial)
                        Player.instance.TutorialControls_2.SetActive(true);
                    LastInputAt = Time.time;
                }
                else
                {
                    DrawDown = false;
                    Aiming = false;
                    if (MainManager.instance.Tutorial)
                        Player.instance.TutorialControls_2.SetActive(false);
                    if (GameObject.Find("Menu") != null)
                        ShowInventory();
                    Fire2Press = false;
                }
                // Runs on both toggle directions so the aim controls follow the new state.
                Player.instance.ShowAimControls();
            }
            if (Input.GetKeyDown(KeyCode.Tab))
            {
                ShowInventory();
            }
            if (Input.GetKeyDown(KeyCode.E))
            {
                UseDown = true;
                LastInputAt = Time.time;
            }
            if (Input.GetButtonDown("Jump"))
            {
                JumpDown = true;
                LastInputAt = Time.time;
            }
            if (Input.GetKeyDown(KeyCode.LeftControl))
            {
                CrouchDown = true;
                LastInputAt = Time.time;
            }
            if (Input.GetKeyDown(KeyCode.G))
            {
                // Drop has only the raw field, with no property.
                m_DropDown = true;
                LastInputAt = Time.time;
            }
            if (Input.GetKeyDown(KeyCode.R))
            {
                ReloadDown = true;
                LastInputAt = Time.time;
            }
            // Number keys reach only the first six slots, while SwitchWeapon covers all ten.
            if (Input.GetKeyDown(KeyCode.Alpha1))
            {
                Item1Down = true;
                LastInputAt = Time.time;
            }
            if (Input.GetKeyDown(KeyCode.Alpha2))
            {
                Item2Down = true;
                LastInputAt = Time.time;
            }
            if (Input.GetKeyDown(KeyCode.Alpha3))
            {
                Item3Down = true;
                LastInputAt = Time.time;
            }
            if (Input.GetKeyDown(KeyCode.Alpha4))
            {
                Item4Down = true;
                LastInputAt = Time.time;
            }
            if (Input.GetKeyDown(KeyCode.Alpha5))
            {
                Item5Down = true;
                LastInputAt = Time.time;
            }
            if (Input.GetKeyDown(KeyCode.Alpha6))
            {
                Item6Down = true;
                LastInputAt = Time.time;
            }
             if (Input.GetKeyDown(KeyCode.Q))
            {
                CoverDown = true;
                LastInputAt = Time.time;
            }
        }
    }
    void FixedUpdate()
    {
        // Marks that a physics step has run, so the next Update clears the momentary flags before
        // reading new input.
        m_ResetButtons = true;
    }
}
