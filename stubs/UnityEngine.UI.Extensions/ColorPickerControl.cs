// Stand-in for the Unity UI Extensions colour picker (UnityEngine.UI.Extensions.ColorPicker, a
// third-party package; a host that is not rebuilt): the control holds the picked colour; setting
// CurrentColor to another colour raises onValueChanged, and Start raises it once with the current
// colour, as the package does. Nothing is drawn.
using UnityEngine.Events;

namespace UnityEngine.UI.Extensions.ColorPicker
{
    public class ColorChangedEvent : UnityEvent<Color> { }

    public class ColorPickerControl : MonoBehaviour
    {
        private float _red;
        private float _green;
        private float _blue;
        private float _alpha = 1;

        public ColorChangedEvent onValueChanged = new ColorChangedEvent();

        public Color CurrentColor
        {
            get => new Color(_red, _green, _blue, _alpha);
            set
            {
                if (CurrentColor == value) return;
                _red = value.r;
                _green = value.g;
                _blue = value.b;
                _alpha = value.a;
                onValueChanged.Invoke(CurrentColor);
            }
        }

        private void Start()
        {
            onValueChanged.Invoke(CurrentColor);
        }
    }
}
