/*
 * Base class for map decorations that move, tilt and pop up as the map scroll view moves. A
 * subclass first calls InitScrollerHorizontal or InitScrollerVertical, which caches the element's
 * start pose and the scroll and pivot distances. MoveHorizontally and CalculateRotation then use
 * those cached values each time they run. MoveVertically also needs the camera edge points, which
 * InitScrollerVertical caches only when it is called with false. The coroutines chain a lerped
 * entrance, a three-step wiggle and a timed dialogue bubble, and the enableDialogueButton flag
 * blocks taps while a bubble runs.
 */
using UnityEngine;
using System.Collections;




///<summary>
///Example of map modify
///</summary>
    public abstract class ActualMapElement : MonoBehaviour
    {
        [SerializeField]
        [Header("Map Element Data")]
        protected UIScrollView mapScrollview;

        /// <summary>
        /// Local-unit offset that MoveVertically scales by a factor from 0 to 1, with the full
        /// value applied when the pivot reaches the bottom edge.
        /// </summary>
        [SerializeField]
        float movementOffset = -400;

        protected bool enableDialogueButton;
        [SerializeField]
        protected Panel dialogue;
        /// <summary>
        /// Seconds a dialogue bubble stays shown, and the extra wait before taps are accepted after
        /// the entrance.
        /// </summary>
        protected float dialogueTimer = 4;
        [SerializeField]
        protected bool speaker;
        [SerializeField]
        bool rightToLeft;
        [SerializeField]
        GameObject startPivot;
        [SerializeField]
        GameObject endPivot;
        [SerializeField]
        GameObject scrollStart;
        [SerializeField]
        GameObject scrollEnd;

        protected float elementStartRotation;
        protected float elementCurrentRotation;
        protected float elementFinalRotation;
        float scrollDistance;
        protected Vector3 elementStartPosition;
        protected Vector2 elementCurrentPosition;
        protected Vector2 elementFinalPosition;
        protected float pivotDistance;
        protected float pivotDistanceLocal;
        float rotation;
        float distance;
        public float percentage;
        public float lastPercentage;
        double maxPercentage;

        protected int dragCount;
        protected int lastValue;

        [SerializeField]
        Transform pivot;
        Camera mainCamera;
        Vector3 screenTop;

        Vector3 screenBottom;
        float buffer = 200;

        /// <summary>
        /// CalculateRotation returns 0 when this object's world y is outside plus or minus this
        /// value.
        /// </summary>
        protected float viewportRange = 1.2f;

        public GameObject StartPivot
        {
            get { return startPivot; }
        }

        public GameObject EndPivot
        {
            get { return endPivot; }
        }

        public GameObject ScrollStart
        {
            get { return scrollStart; }
        }

        public GameObject ScrollEnd
        {
            get { return scrollEnd; }
        }

        public float MovementOffset
        {
            set { movementOffset = value; }
        }

        public virtual void Activate(bool firstTime = false)
        {
        }

        /// <summary>
        /// Maps scrollEnd's world y to a percentage of scrollDistance, then slides across
        /// pivotDistanceLocal. Example: y 2.5 with scrollDistance 10 gives 25%, and
        /// pivotDistanceLocal 400 gives 400 × 75/100 = 300, negated if rightToLeft, plus the start
        /// x. Values outside 0 to 100 are clamped, so the element stops at either pivot.
        /// </summary>
        float CalculatePositionHorizontal()
        {
            percentage = (scrollEnd.transform.position.y / scrollDistance) * 100;
            distance = pivotDistanceLocal * ((100 - Mathf.Clamp(percentage, 0, 100)) / 100);

            if (rightToLeft)
                distance *= -1;

            return distance += elementStartPosition.x;
        }

        /// <summary>
        /// Returns 1, -1 or 0 when the whole-number percentage rises, falls or stays put. Example:
        /// 24.8 to 25.3 gives 1. Off-screen or out-of-range calls leave lastPercentage unchanged.
        /// </summary>
        public float CalculateRotation()
        {
            if (transform.position.y > viewportRange || transform.position.y < -viewportRange)
                return 0;

            percentage = scrollEnd.transform.position.y / scrollDistance * 100;

            if (percentage < 0 || percentage > 100)
                return 0;

            if ((int)lastPercentage != (int)percentage)
            {
                rotation = (lastPercentage < percentage) ? 1 : -1;
            }
            else
            {
                rotation = 0;
            }

            lastPercentage = percentage;

            return rotation;
        }

        public double Clamp(double value, double min, double max)
        {
            return (value < min) ? min : (value > max) ? max : value;
        }

        public virtual void Deactivate()
        {
        }

        protected virtual void InitScrollerHorizontal()
        {
            elementStartPosition = transform.localPosition;
            // Must run before MoveHorizontally, because CalculatePositionHorizontal divides by
            // this value.
            scrollDistance = scrollEnd.transform.position.y - scrollStart.transform.position.y;
            pivotDistance = Mathf.Abs(endPivot.transform.position.x - startPivot.transform.position.x);
            pivotDistanceLocal = Mathf.Abs(endPivot.transform.localPosition.x - startPivot.transform.localPosition.x);
        }

        protected virtual void InitScrollerVertical(bool customRotation)
        {
            if (customRotation == false)
            {
                // Caches the world points of the viewport's bottom and top edges, which
                // MoveVertically needs.
                mainCamera = Camera.main;
                screenBottom = mainCamera.ViewportToWorldPoint(Vector3.zero);
                screenTop = mainCamera.ViewportToWorldPoint(Vector3.up);
            }

            elementStartPosition = transform.position;
            elementStartRotation = transform.localEulerAngles.z;
            // Without a custom rotation, the scroll distance is a fixed 8 world units rather than
            // measured.
            scrollDistance = (customRotation == true) ? Mathf.Abs(scrollEnd.transform.position.y - scrollStart.transform.position.y): 8f;
            pivotDistance = Mathf.Abs(endPivot.transform.position.y - startPivot.transform.position.y);
            pivotDistanceLocal = Mathf.Abs(endPivot.transform.localPosition.y - startPivot.transform.localPosition.y);
        }

        protected IEnumerator LaunchDialogueSequence(Transform axle, Vector3 destination)
        {
            yield return StartCoroutine(LaunchPopSequence(axle, destination, 1.5f, 5));//Aparición

            // Taps stay disabled until the entrance has finished and a further dialogueTimer has
            // passed.
            yield return new WaitForSeconds(dialogueTimer);

            enableDialogueButton = true; //finish
        }

        public void LaunchPopUpDialogue()
        {
            // The flag is cleared while a bubble shows, so repeated taps do not stack bubbles.
            if (enableDialogueButton == true)
            {
                StartCoroutine(PopUpDialogue());
            }
        }

        public void MoveHorizontally(Transform element)
        {
            // A Lerp factor of 1 returns the target, so the element snaps to the computed x.
            element.localPosition = Vector2.Lerp(element.localPosition, new Vector2(CalculatePositionHorizontal(), element.localPosition.y), 1);
        }

        public void MoveVertically(Transform element)
        {
            if (pivot == null)
            {
                Debug.LogWarning("No pivot: " + element.name);
                return;
            }

            // the Y value of the screen will be translated into 
            // pivot coordinates
            Vector3 min = pivot.InverseTransformPoint(screenBottom);
            Vector3 max = pivot.InverseTransformPoint(screenTop);

            // apply any buffer to adjust for the height of the element
            buffer = 200;

            min.y -= buffer;
            max.y += buffer;

            Vector3 pos = pivot.localPosition;

            // Value is 0 with the pivot at the padded top and 1 at the bottom. Multiplying by atan
            // and then taking tan eases the curve. Example: midway gives 0.5 × 0.4636 ≈ 0.232, and
            // tan gives about 0.236, so the offset is ≈ 0.236 × -400 ≈ -94. At the bottom, 1 ×
            // atan(1) = π/4 and tan gives 1, the full offset. The product is even, so a pivot
            // above the top gets the same offset as one equally far below.
            double value = (1 - ((pos.y - min.y) / (max.y - min.y)));
            value *= System.Math.Atan(value);
            value = System.Math.Tan(Clamp(value, 0.0f, System.Math.PI / 4));
            pos.y += (float)value * movementOffset;

            // valid movement, so only update Y
            element.SetLocalY(pos.y);
        }

        protected IEnumerator PopUpDialogue()
        {
            enableDialogueButton = false;
            yield return StartCoroutine(ShowDialogue());
            enableDialogueButton = true;
        }

        public IEnumerator Move(Transform element, Vector3 position, float interval, float smooth)
        {
            for (float time = 0; time < interval; time += Time.deltaTime)
            {
                // Moves at most smooth local units per second for interval seconds, so it may stop
                // short of the target.
                element.localPosition = Vector3.MoveTowards(element.localPosition, position, Time.deltaTime * smooth);

                yield return null;
            }
        }

        public static IEnumerator MoveLerp(Transform element, Vector3 position, float interval, float smooth)
        {
            for (float time = 0; time < interval; time += Time.deltaTime)
            {
                // Each frame covers deltaTime × smooth of the remaining gap, which is about 8% at
                // 60 fps with smooth 5. The element slows near the target and does not land on it
                // exactly.
                element.localPosition = Vector3.Lerp(element.localPosition, position, Time.deltaTime * smooth);

                yield return null;
            }
        }

        protected virtual void OnScrollviewDrag()
        {
            dragCount++;
        }

        protected virtual void OnWillRenderObject()
        {
        }

        public IEnumerator LaunchPopSequence(Transform axle, Vector3 destination, float interval, float smooth)
        {
            // Started without waiting, so the entrance slide runs alongside the wiggle. The
            // dialogue starts after the wiggle and is not awaited either.
            StartCoroutine(MoveLerp(transform, destination, interval, smooth));//Aparición

            yield return StartCoroutine(Wiggle(axle));
            if (speaker == true)
            {
                StartCoroutine(ShowDialogue());
            }
        }

        protected virtual void RegisterOnDrag()
        {
        }

        public static IEnumerator RotateAround(Transform element, Vector3 direction, float interval, float smooth)
        {
            for (float time = 0; time < interval; time += Time.deltaTime)
            {
                // Spins about the element's own position by smooth degrees per second.
                element.RotateAround(element.position, direction, Time.deltaTime * smooth);

                yield return null;
            }
        }

        public IEnumerator ShowDialogue()
        {
            dialogue.Show();
            yield return new WaitForSeconds(dialogueTimer);
            dialogue.Hide();
        }

        public IEnumerator Wiggle(Transform axle, WiggleSetup? setup = null)
        {
            if (setup == null)
            {
                setup = new WiggleSetup(0.25f, 0.5f, 15f, 15f);
            }

            WiggleSetup data = (WiggleSetup)setup;

            // Tilts forward, swings back on the reversed axis with the second timing, then tilts
            // forward again.
            yield return StartCoroutine(RotateAround(axle, Vector3.forward, data.Interval1, data.Smooth1));
            yield return StartCoroutine(RotateAround(axle, -Vector3.forward, data.Interval2, data.Smooth2));
            yield return StartCoroutine(RotateAround(axle, Vector3.forward, data.Interval1, data.Smooth1));
        }
    }
