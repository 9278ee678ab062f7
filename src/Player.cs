/*
 * Moves the player left or right from the horizontal axis each frame and triggers the Move or Stop
 * animation.
 */
using UnityEngine;

public class Player : MonoBehaviour
{
    public float moveSpeed = 1;
    public Animator animator;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        PlayerMove();
    }

    public void PlayerMove()
    {
        float horizontal = Input.GetAxis("Horizontal");
        float vertical = Input.GetAxis("Vertical");

        if (horizontal > 0)
        {
            transform.rotation = Quaternion.Euler(0, 0, 0);
            transform.Translate(new Vector3(horizontal, 0, 0) * Time.deltaTime * moveSpeed);
            animator.SetTrigger("Move");
        }
        else if(horizontal < 0)
        {
            transform.rotation = Quaternion.Euler(0, 180, 0);
            // Facing left rotates 180 degrees about Y, so local +x points left. Negating the axis,
            // for example -0.5 to 0.5, therefore moves the player left.
            transform.Translate(new Vector3(-horizontal, 0, 0) * Time.deltaTime * moveSpeed);
            animator.SetTrigger("Move");
        }
        else
        {
            animator.SetTrigger("Stop");
        }
    }
}
