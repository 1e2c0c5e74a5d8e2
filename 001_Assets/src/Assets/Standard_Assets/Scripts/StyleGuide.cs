/*
 * Shows a code style. Awake picks a random swagFactor and logs it, or a special message above
 * 0.99, then logs a message chosen by loveTheStyleGuide. Update logs every frame while
 * screwTheStyleGuide is set.
 */
using UnityEngine;

namespace StyleGuide {
    public class StyleExample : MonoBehaviour {

        const int STYLE_POINTS_PER_LEVEL = 10;
        public bool screwTheStyleGuide;
        public bool loveTheStyleGuide = true;
        float swagFactor;
        protected string alias;

        /// <summary>
        /// Wraps the field. A value set before Awake is replaced by Awake's random draw.
        /// </summary>
        public float SwagFactor {
            get {
                return swagFactor;
            }
            set {
                swagFactor = value;
            }
        }

        public bool DropTheBass {
            get;
            set;
        }

        void Awake() {
            // Random.value lies in [0, 1], so the maximum message appears about 1% of the time.
            swagFactor = Random.value;
            bool component = true;
            if (swagFactor > 0.99f) {
                string messageText = "OMG BASED GOD YOU SWAG TO THE MAXIMUM.";
                Debug.Log(messageText);
            }
            else
                Debug.Log(string.Format("Swag factor: {0}", swagFactor));

            if (!loveTheStyleGuide) {
                Debug.Log("YOUR CODE HERE");
            }
            else if (loveTheStyleGuide == component) {
                Debug.Log("YOUR CODE HERE");
            }
            else {
                Debug.Log("for a bool?");
            }
        }

        void Start() {
        }

        void Update() {
            if (screwTheStyleGuide)
                Debug.Log("ANARCHY!");
        }

        void OnDestroy() {
        }
    }
}
