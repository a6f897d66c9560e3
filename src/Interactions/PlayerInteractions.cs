/*
 * Tracks the single interactable the player is currently near and shows a floating tip above it.
 * Entering and leaving triggers tagged Interactable sets or clears the active interactable. Update
 * calls Interact on it when the interact input is pressed during the Walking state. Tips are
 * created at the interactable's tip point and scaled in with a tween; when replaced or hidden they
 * are scaled out and destroyed. While dontDisconnect is set, trigger events leave the current
 * selection untouched.
 */
using DG.Tweening;
using Input;
using Misc;
using Player;
using UnityEngine;
using VContainer;

namespace Interactions
{
    public class PlayerInteractions : MonoBehaviour
    {
        [SerializeField]
        private GameObject tipPrefab;
        
        [SerializeField]
        private GameObject bgTipPrefab;
        
        [Inject] private readonly GameInput _input;
        [Inject] private readonly MiscAssets _miscAssets;
        [Inject] private readonly GameStateManager _game;
        
        private IPlayerInteractable _activeInteractable;
        private Transform _activeTip;
        public bool dontDisconnect;

        private void Update()
        {
            // Interaction only happens in the Walking state, so other states such as Chilling
            // ignore the input.
            if (_activeInteractable != null && _game.State == GameState.Walking && _input.Interact.WasPressedThisFrame())
            {
                // A disabled component is dropped rather than used. The cast requires every
                // interactable to derive from AbstractPlayerInteractable.
                if (((AbstractPlayerInteractable)_activeInteractable).enabled == false)
                {
                    Disconnect();
                    return;
                }
                
                _activeInteractable.Interact(transform);
            }
        }
    
        private void OnTriggerEnter(Collider other)
        {
            if(!other.CompareTag("Interactable")) return;
            if (dontDisconnect) return;

            var interactable = other.GetComponentInParent<IPlayerInteractable>();
            // Re-entering the current interactable's trigger does nothing, so its tip is not
            // recreated.
            if (interactable == _activeInteractable || ((AbstractPlayerInteractable) interactable).enabled == false) return;
        
            ShowTip(interactable);
            _activeInteractable = interactable;
        }

        private void OnTriggerExit(Collider other)
        {
            if(!other.CompareTag("Interactable")) return;
            if (dontDisconnect) return;
            // Leaving some other interactable's trigger keeps the current one active.
            if (other.GetComponentInParent<IPlayerInteractable>() != _activeInteractable) return;
        
            Disconnect();
        }

        public void Disconnect()
        {
            HideTip();
            _activeInteractable = null;
        }

        public void ShowTip(IPlayerInteractable interactable)
        {
            // The old tip object is captured before _activeTip is replaced, so the shrink callback
            // destroys the right object.
            var oldTip = _activeTip?.gameObject;

            // Stopping any running tween first keeps an unfinished scale-in from competing with
            // the scale-out.
            _activeTip?.DOKill();
            _activeTip?.DOScale(Vector3.zero, 0.15f).SetEase(Ease.InBack).OnComplete(()=>
            {
                if (oldTip)
                {
                    Destroy(oldTip);
                }
            }).Play();
            
            if (interactable is ISpecificTipProvider tipProvider)
            {
                var tipInstance = Instantiate(tipProvider.ShouldHaveBackground ? bgTipPrefab : tipPrefab, interactable.TipPoint.transform.position, interactable.TipPoint.transform.rotation);
                
                //Set specific tip sprite
                tipInstance.transform.GetChild(1).GetComponent<SpriteRenderer>().sprite = tipProvider.SpecificTipSprite;
                // Child 1 holds the icon sprite and child 0 the background. Child 0 is destroyed
                // when no background is wanted.
                if (!tipProvider.ShouldHaveBackground)
                {
                    Destroy(tipInstance.transform.GetChild(0).gameObject);
                }
                
                // Starting from zero scale lets the OutBack ease pop the tip in over 0.3 s.
                tipInstance.transform.localScale = Vector3.zero;
                tipInstance.transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack).Play();    
                
                _activeTip = tipInstance.transform;
            }
            else
            {
                var tipInstance = Instantiate(tipPrefab, interactable.TipPoint.transform.position, interactable.TipPoint.transform.rotation);
                
                //Set specific tip sprite
                tipInstance.transform.GetChild(1).GetComponent<SpriteRenderer>().sprite = _miscAssets.sprites.iconInteractKeyboard;
                
                tipInstance.transform.localScale = Vector3.zero;
                tipInstance.transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack).Play();

                _activeTip = tipInstance.transform;
            }
        }

        public void HideTip()
        {
            // Does nothing when no tip is shown.
            if (!_activeTip)
                return;
            
            var oldTip = _activeTip.gameObject;
            _activeTip?.DOKill();
            _activeTip?.DOScale(Vector3.zero, 0.15f).SetEase(Ease.InBack).OnComplete(()=>
            {
                Destroy(oldTip);
            }).Play();
            
            // Cleared immediately while the old tip finishes shrinking on its own.
            _activeTip = null;
        }
    }
}
