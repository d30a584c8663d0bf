using UnityEngine;

/// <summary>
/// Sits on a head or leg collider; the first fatal contact sets dead, so later contacts on this
/// part do nothing.
/// </summary>
public class BodyCollision : MonoBehaviour
{
    public bool legs;
    bool dead;               // Dead.

    void OnCollisionEnter2D(Collision2D collision)
    {
        // If is dead:
        if(dead || StickmanController.Instance.dead) {
            // Stops one death being reported twice when several parts touch at once.
            return;
        }
        // If contact object with "DeadZone" tag:
        if (collision.gameObject.CompareTag("DeadZone")) {

            // Calculate dead:
            StickmanController.Instance.HeadCollision(false);
            dead = true;
        }

        // Electro contact strikes without marking this part dead and does not return, so platform
        // checks below still run.
        if (collision.gameObject.CompareTag("Electro")) {
            StickmanController.Instance.ElectroStrike();
        }
        // Once grounded, landings are ignored; the spring frequency change below is also skipped.
        if (StickmanController.Instance.grounded) {
            return;
        }

        // If contact object with "Platform" tag or "SpringPlatform" tag:
        if (collision.gameObject.CompareTag("Platform") || collision.gameObject.CompareTag("SpringPlatform")) {

            // If radius is a head:
            if (!legs) {

                // Calculate dead:
                StickmanController.Instance.HeadCollision(false);
                dead = true;
            }
        }

        // If contact object with "Platform" tag or "SpringPlatform" tag:
        if (collision.gameObject.CompareTag("Platform") || collision.gameObject.CompareTag("SpringPlatform")) {

            // If radius is a leg:
            if (legs) {

                // If normal is up:
                if (collision.contacts[0].normal != (Vector2)collision.transform.up) {

                    // If normal is down:
                    if(collision.contacts[0].normal.y < 0) {

                        // Calculate dead:
                        StickmanController.Instance.HeadCollision(false);
                        dead = true;
                    }
                    else {
                        
                        // Calculate grounded with slopes:
                        if(!StickmanController.Instance.grounded) {
                            StickmanController.Instance.Grounded(collision.contacts[0].point);
                        }
                    }
                }
                else {

                    // Calculate grounded:
                    if(!StickmanController.Instance.grounded) {
                        StickmanController.Instance.Grounded(collision.contacts[0].point);
                    }
                }
            }
        }

        // Change spring joint frequency:
        if (collision.gameObject.CompareTag("SpringPlatform"))
        {
            // A spring platform is set to frequency 1 on every new contact from a part that is not
            // yet grounded.
            collision.gameObject.GetComponent<SpringJoint2D>().frequency = 1;
        }
    }
}
