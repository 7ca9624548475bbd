/*
 * Moves the player sideways from the Horizontal axis and handles up to two jumps between touches
 * of ground or wall. Outside the "Online Levels" scene, movement and jumping halt while the Pause
 * component on the "Menus" object reports paused; in that scene the pause check is skipped. Update
 * resets the jump counter and starts the Jump coroutine, which raises the jumping flag for 0.1 s.
 * IsGrounded and TouchesWall are raycasts against groundLayer.
 */
using ChromaCore.Game;
using ChromaCore.Menus;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace ChromaCore.Player
{
    public class Movement : MonoBehaviour
    {
        public float speed;
        public float jumpVelocity;
        public LayerMask groundLayer;
        public Rigidbody2D rb;
        public int jumpCount;
        public bool jumping;
        public Sounds sounds;

        public bool TwoPMode;

        void FixedUpdate()
        {
            if(SceneManager.GetActiveScene().name != "Online Levels")
            {
                if (!GameObject.Find("Menus").GetComponent<Pause>().paused())
                {
                    // Inside FixedUpdate, Time.deltaTime returns the fixed step, so speed is in
                    // units per second. The move is a transform translation, not a Rigidbody2D
                    // velocity.
                    float horizontalMovement = Input.GetAxis("Horizontal") * speed * Time.deltaTime;
                    transform.Translate(horizontalMovement, 0, 0);
                }
            }
            else
            {
                float horizontalMovement = Input.GetAxis("Horizontal") * speed * Time.deltaTime;
                transform.Translate(horizontalMovement, 0, 0);
            }
           
        }

        // Update is called once per frame
        void Update()
        {
            if (SceneManager.GetActiveScene().name != "Online Levels")
            {
                if (!GameObject.Find("Menus").GetComponent<Pause>().paused())
                {
                    // Standing on ground resets the counter at any time. A wall resets it only
                    // when jumping is false, so the wall reset is held back for 0.1 s after each
                    // jump.
                    if (IsGrounded() || (TouchesWall() && !jumping))
                        jumpCount = 0;
                    

                    // The !jumping test binds only to the joystick button; the keyboard keys still
                    // reach Jump, which itself refuses to start while jumping is true.
                    if ((Input.GetKeyDown(KeyCode.UpArrow) || Input.GetKeyDown(KeyCode.W)) || (Input.GetKeyDown(KeyCode.JoystickButton0) && !jumping))//Jump
                    {
                        StartCoroutine(Jump());
                    }
                }
            }
            else
            {
                if (IsGrounded() || (TouchesWall() && !jumping))
                    jumpCount = 0;


                if ((Input.GetKeyDown(KeyCode.UpArrow) || Input.GetKeyDown(KeyCode.W)) || (Input.GetKeyDown(KeyCode.JoystickButton0) && !jumping))//Jump
                {
                    StartCoroutine(Jump());
                }
            }
               
        }

        private IEnumerator Jump()
        {
            // Allowing jumpCount below 2 permits a second jump in the air; the flag then blocks
            // new jumps and the wall reset until the 0.1 s wait ends.
            if (jumpCount < 2 && !jumping)
            {
                jumpCount++;
                jumping = true;
                sounds.PlaySound(0);
                rb.AddForce(new Vector2(0, jumpVelocity));

                yield return new WaitForSeconds(0.1f);
                jumping = false;
            }
        }

        bool IsGrounded()
        {
            Vector2 position = transform.position;
            Vector2 direction = Vector2.down;
            float distance = 1f;
            // A hit within 1 unit below the object's pivot on groundLayer counts as ground; the
            // wall check below looks 0.6 units to each side.
            RaycastHit2D groundCheck = Physics2D.Raycast(position, direction, distance, groundLayer);

            if (groundCheck.collider != null)
            {
                return true;
            }
            return false;
        }

        bool TouchesWall()
        {
            Vector2 position = transform.position;
            float distance = 0.6f;
            RaycastHit2D gCheckLeft = Physics2D.Raycast(position, Vector2.left, distance, groundLayer);
            RaycastHit2D gCheckRight = Physics2D.Raycast(position, Vector2.right, distance, groundLayer);
            if(gCheckLeft.collider != null)
            {
                return true;
            }
            else if (gCheckRight.collider != null)
                return true;

            return false;
    }
    }
}
