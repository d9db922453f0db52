/*
 * Destroys whatever enters this trigger unless it is tagged Respawn, Boss, GMOver or Untagged.
 */
using UnityEngine;

public class FishDeleting : MonoBehaviour
{

    private void OnTriggerEnter2D(Collider2D t)
    {
        if (t.tag != "Respawn" && t.tag != "Boss" && t.tag != "GMOver" && t.tag != "Untagged")
        {
            Destroy(t.gameObject);
        }
    }
}
