/*
 * One-shot trigger: on player contact it forces the player to stand, starts the Gorilla's intro or
 * else the Cat's StartBoss, then destroys itself.
 */
using UnityEngine;

public class GorillaTrigger : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D col)
    {
        if (ColliderHelper.IsPlayer(col))
        {
            var gorilla = MainGame.Boss.GetComponent<Gorilla>();
            var cat = MainGame.Boss.GetComponent<Cat>();
            var player = MainGame.MainPlayer;
            player.ForceStand();
            if (gorilla != null)
            {
                gorilla.AppearActing();
            }
            else
            {
                cat.StartBoss();
            }

            Destroy(this.gameObject);
        }
    }

}
