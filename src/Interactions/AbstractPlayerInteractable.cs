/*
 * Base behaviour for objects the player can interact with. It exposes the point where the
 * interaction tip appears, and at start it removes the Renderer from the interaction collider
 * object. In the editor it draws a blue sphere at the tip point. ISpecificTipProvider lets an
 * interactable supply its own tip sprite and ask for a background.
 */
using UnityEngine;

namespace Interactions
{
    public interface ISpecificTipProvider
    {
        public Sprite SpecificTipSprite { get; }
        /// <summary>
        /// Defaults to no background, so PlayerInteractions uses the plain tip prefab and removes
        /// that prefab's first child.
        /// </summary>
        public bool ShouldHaveBackground => false;
    }

    public abstract class AbstractPlayerInteractable : MonoBehaviour, IPlayerInteractable
    {
        //Transform point where the tip will be shown
        [Header("Settings")]
        [SerializeField]
        [Tooltip("Точка появляения подсказки (тут появится подсказка о взаимодействии)")]
        private Transform tipPoint;

        [SerializeField]
        [Tooltip("Коллайдер для взаимодействий")]
        private GameObject interactionCollider;
        
        public Transform TipPoint => tipPoint;

        public virtual void Interact(Transform player)
        {
            Debug.Log("JUST INTERACTED");
        }

        protected virtual void Start()
        {
            // Only the Renderer is destroyed, so the collider object stays in the scene but is
            // invisible during play.
            Destroy(interactionCollider.GetComponent<Renderer>());
        }

        protected virtual void OnDrawGizmos()
        {
            Gizmos.color = Color.blue;

            if (tipPoint)
            {
                Gizmos.DrawSphere(tipPoint.position, 0.2f);
            }
        }
    }
}
