/*
 * Returns a resource bar to its normal state on every enable and disable: it is set to unit scale,
 * and the Animator is restarted with the IsBigger flag cleared.
 */
using UnityEngine;

namespace Assets.Scripts.GUI.CommonUI
{
    public class ResourceBarResetter : MonoBehaviour
    {
        private Animator _animator;
        private void Awake()
        {
            _animator = GetComponent<Animator>();
        }

        private void OnEnable()
        {
            ResetBar();
        }

        private void OnDisable()
        {
            ResetBar();
        }

        private void ResetBar()
        {
            transform.localScale = Vector3.one;
            if (_animator != null && _animator.isInitialized)
            {
                // Switching the Animator off and on again restarts it from its default state.
                _animator.enabled = false;
                _animator.enabled = true;
                _animator.SetBool("IsBigger", false);
            }
        }
    }
}
