/*
 * Runs one scene's dialogue panel. GetTextFromFile loads a file as alternating name and text
 * lines, ActivePanel shows the panel and pauses, and ShowText steps two lines per Space press
 * until the list ends. It also plays the opening, first-close-door and first-exit dialogues once
 * each using GameManager flags, and shows the end screen when isEnd is set.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StoryManager : MonoBehaviour
{
    public GameObject panel;
    public GameObject end;

    public Text textLabel;
    public Text nameText;
    public Image faceImage;
    public TextAsset[] textFile;
    public List<string> textList = new List<string>();
    /// <summary>
    /// Position of the next name line in textList; each Space press advances it by two.
    /// </summary>
    public int index;

    // Start is called before the first frame update
    void Start()
    {
        panel = GameObject.Find("Panel");
        end = GameObject.Find("End");
        // GameObject.Find only finds active objects, so Panel and End are looked up before they
        // are hidden here.
        panel.SetActive(false);
        if(end != null)
        {
            end.SetActive(false);
        }

        // The first way out of the character room plays its dialogue in the scene it leads to.
        GameManager gameManager = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();
        if (gameManager.isFirstGetOut && !gameManager.isFirstGetOutEnd)
        {
            FirstGetOut();
        }
    }

    // Update is called once per frame
    void Update()
    {
        GameManager gameManager = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();

        ShowText();
        if (gameManager.isFirstStart)
        {
            FirstStory();
            gameManager.isFirstStart = false;
        }
    }

    /// <summary>
    /// The index parameter picks the file and hides the field, so this.index resets the read
    /// position.
    /// </summary>
    public void GetTextFromFile(int index)
    {
        textList.Clear();
        this.index = 0;

        // Every file is split on '\n'; a trailing newline adds an empty final line, which ShowText
        // skips as a name without text.
        foreach ( string line in textFile[index].text.Split('\n'))
        {
            textList.Add(line);
        }
    }

    public void ShowText()
    {
        // 如果面板禁用，不执行
        if(!panel.activeSelf)
        {
            return;
        }

        // 如果到文箱尾，按下空格键关闭对话
        if (Input.GetKeyDown(KeyCode.Space) && index >= textList.Count - 1)
        {
            // The game stays paused only while an active pause page is found by tag; otherwise
            // play resumes.
            GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>().isPause = GameObject.FindGameObjectWithTag("PausePage") != null;
            panel.SetActive(false);
            index = 0;

            if (GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>().isEnd)
            {
                GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>().isPause = true;
                end.SetActive(true);
            }  
        }
        // 空格按下继续读
        else if (Input.GetKeyDown(KeyCode.Space))
        {
            nameText.text = textList[index];
            index++;
            textLabel.text = textList[index];
            index++;
        }
    }

    // 激活对话框
    public void ActivePanel()
    {
        panel.SetActive(true);
        // ShowText runs in this same frame, so the first lines appear now only if Space is already
        // down; otherwise they appear on the next press.
        ShowText();
        GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>().isPause = true;
    }

    // 第一次激活对话框
    public void FirstStory()
    {
        // 获取文字
        GetTextFromFile(0);
        // 激活对话框
        ActivePanel();
        // 标记为非首次
        GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>().isFirstStart = false;
    }

    public void FirstCloseDoor()
    {
        // 获取文字
        GetTextFromFile(1);
        // 激活对话框
        ActivePanel();
        // 标记为非首次
        GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>().isFirstCloseDoor = false;
    }

    public void FirstGetOut()
    {
        // The flag is set before loading so StoryManager.Start in later scenes does not replay
        // this dialogue.
        GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>().isFirstGetOutEnd = true;
        GetTextFromFile(2);
        ActivePanel();
    }

    public void ButtonContinue()
    {
        GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>().ButtonContinue();
    }

    public void ButtonEsc()
    {
        GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>().ButtonPause();
    }
}
