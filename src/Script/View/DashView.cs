/*
 * Plays dash animation states on the object's Animator. Awake caches the Animator, so Dash and
 * StrongDash work only after it has run.
 */
using UnityEngine;

namespace Script.View
{
    public class DashView : MonoBehaviour
    {
        private Animator animator;

        void Awake()
        {
            animator = GetComponent<Animator>();
        }

        public void Dash()
        {
            animator.Play("dash");
        }

        public void StrongDash()
        {
            animator.Play("strong_dash");
        }
    }
}
