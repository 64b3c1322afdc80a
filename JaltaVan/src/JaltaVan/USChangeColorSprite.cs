using UnityEngine;

namespace JaltaVan
{
    [USequencerEvent("Render/Change Objects Sprite Color")]
    [USequencerFriendlyName("Change Color (Sprite)")]
    public class USChangeColorSprite : USEventBase {

        public Color newColor;
        private Color previousColor;

        public override void FireEvent() {
            // The affected object needs a SpriteRenderer.
            if(!AffectedObject) return;
            
            SpriteRenderer obj = AffectedObject.GetComponent<SpriteRenderer>();
            
            // The colour is recorded before it is overwritten so UndoEvent can restore it. Until
            // FireEvent runs, it is (0, 0, 0, 0).
            previousColor = obj.color;
            obj.color = newColor;
        }

        public override void ProcessEvent(float deltaTime) {
        }

        /// <summary>
        /// Stopping restores the colour, so the change only lasts while the event runs.
        /// </summary>
        public override void StopEvent() {
            //Usually if we filling an event with ProcessEvent, we dont actually want to do anything when
            //the event stops naturally during time.
            //So we make our stop function just call UndoEvent
            UndoEvent();
        }

        public override void UndoEvent() {
            if(!AffectedObject) {
                return;
            }

            SpriteRenderer obj = AffectedObject.GetComponent<SpriteRenderer>();


            // Scrub recorded colour
            obj.color = previousColor;
        }
    }
}
