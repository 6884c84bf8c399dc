/*
 * Draws one life as two stacked child sprites: an empty one below, and a full one a sorting order
 * above it whose material uses the clip shader, so its _Fill value sets how much shows.
 * InitRenewableLife must run first, since it creates both renderers that every other method uses.
 * SetLife picks which sprites show and records the status; FillLife moves the life into Filling
 * and sets the fill amount; SetRewardedLife shows the full sprite alone or nothing.
 */
using UnityEngine;

namespace QUADETRA.Lives
{
    public class LivesLife : MonoBehaviour
    {
        public enum LifeType { Normal, RewardedVideo }
        public enum LifeStatus { Empty, Filling, Full }

        private LifeType lifeType;
        private LifeStatus lifeStatus;

        private SpriteRenderer fullRenderer, emptyRenderer;
        
        public void InitRenewableLife(LifeType type, LivesView view, int layerIndex, int sortingOrder, string sortingLayerName)
        {
            GameObject fullLifeObject = new GameObject();
            GameObject emptyLifeObject = new GameObject();

            fullLifeObject.name = "Full";
            emptyLifeObject.name = "Empty";

            fullLifeObject.AddComponent<SpriteRenderer>();
            emptyLifeObject.AddComponent<SpriteRenderer>();

            fullLifeObject.transform.SetParent(transform);
            emptyLifeObject.transform.SetParent(transform);

            fullLifeObject.transform.localPosition = Vector3.zero;
            emptyLifeObject.transform.localPosition = Vector3.zero;

            fullLifeObject.layer = layerIndex;
            emptyLifeObject.layer = layerIndex;

            fullRenderer = fullLifeObject.GetComponent<SpriteRenderer>();
            emptyRenderer = emptyLifeObject.GetComponent<SpriteRenderer>();

            // The full sprite sorts above the empty one, so during Filling, when both are enabled,
            // the full sprite is drawn on top.
            fullRenderer.sortingOrder = sortingOrder + 1;
            emptyRenderer.sortingOrder = sortingOrder;

            fullRenderer.sortingLayerName = sortingLayerName;
            emptyRenderer.sortingLayerName = sortingLayerName;

            lifeType = type;

            if(lifeType == LifeType.Normal)
                fullRenderer.sprite = view.fullLifeSprite;
            else
                fullRenderer.sprite = view.extraLifeSprite;
            emptyRenderer.sprite = view.emptyLifeSprite;
            
            // Each life gets its own material instance, so setting _Fill on one life leaves the
            // others unchanged.
            fullRenderer.material = new Material(LivesFactory.GetShader());

            SetLife(LifeStatus.Empty);
        }

        public void SetLife(LifeStatus status)
        {
            switch(status)
            {
                case LifeStatus.Empty:
                {
                    fullRenderer.enabled = false;
                    emptyRenderer.enabled = true;
                    lifeStatus = LifeStatus.Empty;
                }break;
                case LifeStatus.Filling:
                {
                    fullRenderer.enabled = true;
                    emptyRenderer.enabled = true;
                    lifeStatus = LifeStatus.Filling;
                }break;
                case LifeStatus.Full:
                {
                    fullRenderer.enabled = true;
                    emptyRenderer.enabled = false;
                    // Resets _Fill to 1 so a fill amount left over from Filling doesn't clip the
                    // full sprite.
                    fullRenderer.material.SetFloat("_Fill", 1);
                    lifeStatus = LifeStatus.Full;
                }break;
            }
        }

        public void FillLife(float percentage)
        {
            // Both sprites are enabled only when the status changes; repeated calls while filling
            // just update _Fill.
            if (lifeStatus != LifeStatus.Filling)
                SetLife(LifeStatus.Filling);

            fullRenderer.material.SetFloat("_Fill", percentage);
        }

        public void SetRewardedLife(bool available)
        {
            if(available)
            {
                fullRenderer.enabled = true;
            }
            else
            {
                fullRenderer.enabled = false;
            }

            // Unlike SetLife, this never shows the empty sprite and doesn't change the recorded
            // status.
            emptyRenderer.enabled = false;

        }
        
        public LifeStatus GetStatus()
        {
            return lifeStatus;
        }
    }
}
