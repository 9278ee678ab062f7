using UnityEngine;

/// <summary>
/// Ensures exactly one GameManager exists: the first scene creates it, later scenes reuse it.
/// </summary>
public class Initer : MonoBehaviour
{
    public GameObject gameManagerPrefab;
    public GameObject gameManager;

    // Awake is called when the script instance is being loaded
    void Awake()
    {
        CreateGameManager();
    }

    void Start()
    {
        // Start runs after Awake, so gameManager is always set here; each scene hands its own
        // pause page to the manager.
        gameManager.GetComponent<GameManager>().GetPausePage();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void CreateGameManager()
    {
        // Assignment inside the condition: stores the found object and returns if it is non-null.
        if (gameManager = GameObject.FindGameObjectWithTag("GameManager"))
        {
            return;
        }
        gameManager = Instantiate(gameManagerPrefab);
        DontDestroyOnLoad(gameManager);
    }
}
