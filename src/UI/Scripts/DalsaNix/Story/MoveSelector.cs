/*
 * Drives the drag-to-choose animation of the object tagged "DragIcon". The first drag event nudges
 * the icon down and sideways through MoveDownIcon and records the touch start. Further dragging
 * stretches the child arrow and sets the flight time from the drag length. MoveIcon then fades the
 * icon, plays its particles and a sound, and flies it upward, with completion reported to
 * StoryPlayController. MoveIcon does nothing unless a drag has happened, and it depends on the
 * tween that MoveDownIcon stored.
 */
using UnityEngine;

namespace Dalsanix.Story
{
    public class MoveSelector : MonoBehaviour
    {
        private bool mIsDragging = false;
        private GameObject arrowObj;
        private float tweenTime = 0.0f;
        private GameObject _obj ;
        private Vector3 endPos;
        private TweenPosition tween;
        private TweenAlpha alpha;
        private TweenAlpha alphaLabel;
        private ParticleSystem particle ;
        private ParticleSystem particle2 ;
        private Vector2 touch;
        private Vector3 Scale ;
        private float dist3;

        void OnDrag(Vector2 delta)
        {
            _obj = GameObject.FindGameObjectWithTag("DragIcon");
            // Only pointer ids greater than -2 are handled.
            if (this.enabled && (UICamera.currentTouchID > -2))
            {
                // The touch start point and the arrow's original scale are taken only on the first
                // drag event; later events measure from them.
                if (!mIsDragging)
                {
                    mIsDragging = true;
                    arrowObj = _obj.transform.FindChild("Arrow").gameObject;
                    touch = UICamera.lastTouchPosition;
                    Scale = new Vector3(arrowObj.transform.localScale.x, arrowObj.transform.localScale.y, arrowObj.transform.localScale.z);
                    MoveDownIcon();
                }
                Vector2 currentTouch = UICamera.lastTouchPosition;
                Vector2 dist1 = currentTouch - touch;
                dist3 = dist1.magnitude;
                // The arrow grows 0.5 in x and 1 in y per pixel dragged, so a 60-pixel drag adds
                // 30 and 60.
                arrowObj.transform.localScale = new Vector3(Scale.x + dist3 * 0.5f, Scale.y + dist3 * 1.0f, Scale.z);
                // Longer drags give shorter flights: 90 divided by the drag distance, clamped to
                // 0.3–3 seconds. 60 px gives 1.5 s, 400 px gives 0.225 which is raised to 0.3, and
                // 0 px divides to infinity which is cut to 3.
                tweenTime = 90.0f / dist3;
                if (tweenTime > 3.0f)
                {
                    tweenTime = 3.0f;
                }
                else if (tweenTime < 0.3f)
                {
                    tweenTime = 0.3f;
                }
            }
        }

        public void MoveIcon()
        {
            if (mIsDragging)
            {
                // The target is x 0, y 150, keeping the z of this component's world position.
                endPos = new Vector3(0, 150f, transform.position.z);
                alpha = _obj.transform.FindChild("Background").gameObject.GetComponent<TweenAlpha>();
                alpha.from = 1;
                alpha.to = 0;
                // Both fades wait half the flight and last the other half, so the icon reaches
                // full transparency as the move ends.
                alpha.duration = tweenTime / 2.0f;
                alpha.delay = tweenTime / 2.0f;
                alphaLabel = _obj.transform.FindChild("Label").gameObject.GetComponent<TweenAlpha>();
                alphaLabel.from = 1;
                alphaLabel.to = 0;
                alphaLabel.duration = tweenTime / 2.0f;
                alphaLabel.delay = tweenTime / 2.0f;
                particle = _obj.GetComponent<ParticleSystem>();
                particle2 = _obj.transform.FindChild("Particle").gameObject.GetComponent<ParticleSystem>();

                alpha.Play(forward:true);
                alphaLabel.Play(true);
                particle.Play();
                particle2.Play();
                TweenPosition.Begin(_obj, tweenTime, endPos);
                SoundPlayer.GetInstance().Play("se.u04.mp3", SoundPlayer.UseType.ExclusiveSE);
                // The callback is attached to the TweenPosition that MoveDownIcon looked up on the
                // icon.
                tween.onFinished = this.finished;
            }
        }

        public void finished(UITweener tweener) 
        {
            // The controller is found by object name at the moment the tween completes.
            StoryPlayController controller = GameObject.Find("StoryPlayController").GetComponent<StoryPlayController>();
            controller.OnAnimationFinish();
        }

        public void MoveDownIcon()
        {
            // Choice1 moves 40 left, any other icon 40 right, and both move 40 down over 0.5
            // seconds from the current local position.
            if (_obj.name == "Choice1")
            {
                endPos = new Vector3(_obj.transform.localPosition.x-40f, _obj.transform.localPosition.y - 40f, transform.position.z);
            }
            else
            {
                endPos = new Vector3(_obj.transform.localPosition.x + 40f, _obj.transform.localPosition.y - 40f, transform.position.z);
            }
            tween = _obj.GetComponent<TweenPosition>();
            tween.from = _obj.transform.localPosition;
            tween.to = endPos;
            tween.duration = 0.5f;
            tween.Play(true);
        }

    }
}
