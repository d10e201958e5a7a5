using DFUIUtils;
using UnityEngine;
using UnityEngine.UI;

namespace JALNERO.UI.WindowTools.Connectors
{
    /// <summary>
    /// A line of a ConnectorManager, from one object to another.
    /// </summary>
    public class ConnectorItem : MonoBehaviour
    {
        public RectTransform from;
        public RectTransform to;
        public Image line;

        public void init(RectTransform from, RectTransform to)
        {
            line = UIFactory.own<Image>(gameObject);
            line.rectTransform.sizeDelta = new Vector2(0, 2);
            this.from = from;
            this.to = to;
            gameObject.name = "Connector " + from.name + " - " + to.name;
            updateLine();
        }

        /// <summary>
        /// Lays the line out between its two ends; an end gone leaves it where it was.
        /// </summary>
        public void updateLine()
        {
            if (from != null && to != null)
            {
                UIFactory.placeLine((RectTransform)transform, from, to);
            }
        }
    }
}
