// Stand-in for Unity UI (UnityEngine.UI): images, texts and scroll views as plain data.
namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        private float fill = 1f;

        public Sprite sprite;

        /// <summary>
        /// Kept within 0..1.
        /// </summary>
        public float fillAmount
        {
            get { return fill; }
            set { fill = Mathf.Clamp01(value); }
        }
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class ScrollRect : Behaviour
    {
        public enum MovementType
        {
            Elastic,
            Clamped
        }

        public MovementType movementType = MovementType.Elastic;
        public Transform content;

        public void StopMovement()
        {
        }
    }
}
