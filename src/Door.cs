/*
 * Shows this door's prompt button while a collider is inside its trigger and plays the
 * first-close-door dialogue once. Pressing Space while the prompt is visible asks the GameManager
 * to change scene with this door's action string.
 */
using UnityEngine;

public class Door : MonoBehaviour
{
    public GameObject button;

    public string action;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        EnterDoor();
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        button.SetActive(true);

        if (GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>().isFirstCloseDoor)
        {
            GameObject.Find("OneSceneManager").GetComponent<StoryManager>().FirstCloseDoor();
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        button.SetActive(false);
    }

    private void EnterDoor()
    {
        // The prompt's active state serves as the in-range flag, so after OnTriggerExit2D hides it
        // Space does nothing here.
        if (button.activeSelf)
        {
            // 监测提按下空格键
            if(Input.GetKeyDown(KeyCode.Space))
            {
                GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>().ChangeScene(action);
            }
        }
    }
}
