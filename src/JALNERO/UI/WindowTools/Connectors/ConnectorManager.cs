using System.Collections.Generic;
using DFUIUtils;
using UnityEngine;

namespace JALNERO.UI.WindowTools.Connectors
{
    /// <summary>
    /// The lines of a window, each joining two objects; redrawn every frame so that they follow
    /// the objects when windows move.
    /// </summary>
    public class ConnectorManager : MonoBehaviour
    {
        private readonly List<ConnectorItem> connectors = new List<ConnectorItem>();

        public ConnectorItem createConnector(RectTransform from, RectTransform to)
        {
            ConnectorItem connector = UIFactory.child<ConnectorItem>(transform, "Connector");
            connector.init(from, to);
            connectors.Add(connector);
            return connector;
        }

        /// <summary>
        /// A connector already removed, or null, is let be.
        /// </summary>
        public void removeConnector(ConnectorItem connector)
        {
            connectors.RemoveAll(item => ReferenceEquals(item, connector));
            if (connector != null)
            {
                Destroy(connector.gameObject);
            }
        }

        public void removeAllConnectors()
        {
            foreach (ConnectorItem connector in connectors)
            {
                if (connector != null)
                {
                    Destroy(connector.gameObject);
                }
            }
            connectors.Clear();
        }

        private void LateUpdate()
        {
            connectors.RemoveAll(connector => connector == null);
            foreach (ConnectorItem connector in connectors)
            {
                connector.updateLine();
            }
        }
    }
}
