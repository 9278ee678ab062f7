/*
 * Holds state shared for the whole run: the pause flag, the story flags, which doors are open, and
 * the persistent player. Scene objects find it by the GameManager tag to read or set these flags.
 * ChangeScene moves the player and loads a scene chosen by action name, and refuses while paused
 * or while the target door is closed.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    public bool isFirstStart = true;
    public GameObject playerPrefab;

    public bool isFirstCloseDoor = true;
    /// <summary>
    /// Set by dialogue, the pause page and the ending; ChangeScene refuses every move while it is
    /// true.
    /// </summary>
    public bool isPause;

    public GameObject pausePage;
    public GameObject player;

    public bool isFirstMeetFriend = true;
    public bool isFirstMeetParents = true;
    public bool isFirstMeetNurse = true;
    /// <summary>
    /// isFirstGetOut is set on the first exit from the character room, and isFirstGetOutEnd once
    /// that dialogue has played, so together they let that dialogue play only once.
    /// </summary>
    public bool isFirstGetOut;
    public bool isFirstGetOutEnd;
    public bool isFirstGetInDoor1;
    public bool isFirstGetInDoor1End;

    /// <summary>
    /// Door 1 starts open, and NPC conversations open doors 2, 3 and 4 in turn. ChangeScene checks
    /// these before entering the Friend, Parents, Nurse and Doctor rooms.
    /// </summary>
    public bool isDoor1Open = true;
    public bool isDoor2Open = false;
    public bool isDoor3Open = false;
    public bool isDoor4Open = false;

    public bool isGetFriendTrigger;
    public bool isGetParentsTrigger;
    public bool isGetNurseTrigger;

    public bool isEnd;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // When no pause page was found, ButtonPause returns at once, so Escape does nothing.
            if(pausePage == null || !pausePage.activeSelf)
                ButtonPause();
            else
                ButtonContinue();
        }

        // Finds the player again by tag whenever the reference is empty, such as after
        // ButtonBackToMenu destroys it.
        if (player == null)
        {
            player = GameObject.FindGameObjectWithTag("Player");
        }
    }

    /// <summary>
    /// Puts every story and door flag back to its field default so a new game replays the story.
    /// </summary>
    public void InitBool()
    {
        isFirstStart = true;
        isFirstCloseDoor = true;
        isFirstGetOut = false;
        isFirstGetOutEnd = false;
        isFirstGetInDoor1 = false;
        isFirstGetInDoor1End = false;
        isFirstMeetFriend = true;
        isGetFriendTrigger = false;
        isFirstMeetParents = true;
        isGetParentsTrigger = false;
        isFirstMeetNurse = true;
        isGetNurseTrigger = false;
        isDoor1Open = true;
        isDoor2Open = false;
        isDoor3Open = false;
        isDoor4Open = false;
        isEnd = false;
    }

    // 创建player
    public void CreatePlayer()
    {
        player = Instantiate(playerPrefab, new Vector2(1, -1), Quaternion.identity);
        // The player survives scene loads, so ChangeScene can move this same object before each
        // load.
        DontDestroyOnLoad(player);
    }

    // 场景切换
    public void ChangeScene(string action)
    {
        // 如果暂停，禁用传送
        if(isPause)
        {
            return;
        }

        // 设置传送参数
        Vector2 tp = new Vector2(0, 0);
        // An action that matches no branch keeps these defaults and sends the player to (0, 0) in
        // the Corridor.
        string scene = "Corridor";

        // 传送到character
        if (action == "OutCharacter")
        {
            tp = new Vector2(-5.5f, -1);
            scene = "Corridor";
        }
        else if (action == "InCharacter")
        {
            tp = new Vector2(-6.5f, -1);
            scene = "Character";
        }
        else if (action == "InDoctor")
        {
            if(!isDoor4Open)
            {
                return;
            }
            tp = new Vector2(-6.5f, -1);
            scene = "Doctor";
        }

        // 传送到corridor
        else if (action == "OutDoctor")
        {
            tp = new Vector2(8, -1);
            scene = "Corridor";
        }

        // 传送到friend
        else if (action == "OutFriend")
        {
            tp = new Vector2(-10, -1);
            scene = "Corridor";
        }
        else if (action == "InFriend")
        {
            // 如果对话朋友门未开，禁用传送
            if (!isDoor1Open)
            {
                return;
            }
            tp = new Vector2(-6.5f, -1);
            scene = "Friend";
        }

        // 传送到parents
        else if (action == "OutPrients")
        {
            tp = new Vector2(-1, -1);
            scene = "Corridor";
        }
        else if (action == "InParents")
        {
            // 如果对话父母门未开，禁用传送
            if (!isDoor2Open)
            {
                return;
            }
            tp = new Vector2(-6.5f, -1);
            scene = "Parents";
        }

        // 传送到nurse
        else if (action == "OutNurse")
        {
            tp = new Vector2(3, -1);
            scene = "Corridor";
        }
        else if (action == "InNurse")
        {
            // 如果对话护士门未开，禁用传送
            if (!isDoor3Open)
            {
                return;
            }
            tp = new Vector2(-6.5f, -1);
            scene = "Nurse";
        }

        // Example: "InFriend" with door 1 open puts the player at (-6.5, -1) and loads Friend. The
        // position is set first because the player carries over into the new scene.
        player.transform.position = tp;

        SceneManager.LoadScene(scene);


        // Marks the first exit from the character room once; the next scene's StoryManager plays
        // dialogue 2 when it starts.
        if (action == "OutCharacter" && !isFirstGetOut && !isFirstGetOutEnd)
        {
            // LoadScene completes in a later frame, so this flag is already set when the next
            // scene's StoryManager.Start checks it.
            isFirstGetOut = true;
        }
    }

    // 获取暂停页
    public void GetPausePage()
    {
        // FindGameObjectWithTag returns only active objects, so the page must still be active
        // here; after this it stays hidden until Escape.
        pausePage = GameObject.FindGameObjectWithTag("PausePage");
        if (pausePage != null)
        {
            pausePage.SetActive(false);
        }
    }

    // 暂停游戏
    public void ButtonPause()
    {
        if(pausePage == null)
        {
            return;
        }

        pausePage.SetActive(true);
        isPause = true;
    }

    // 开始游戏
    public void ButtonStart()
    {
        CreatePlayer();
        SceneManager.LoadScene("Character");
    }

    // 退出游戏
    public void ButtonQuit()
    {
        Application.Quit();
    }

    // 继续游戏
    public void ButtonContinue()
    {
        if(pausePage == null)
        {
            return;
        }
        // Dialogue and the end screen keep the game paused under the pause page.
        isPause = isEnd || GameObject.Find("Panel") != null;
        pausePage.SetActive(false);
    }

    public void ButtonBackToMenu()
    {
        isPause = false;
        Destroy(player);
        InitBool();
        SceneManager.LoadScene("MainScene");
    }
}
