using System;
using System.Collections.Generic;
using System.Linq;
using DFUIUtils;
using JALNERO.UI.WindowTools.Connectors;
using JALNERO.UI.WindowTools.Window.Content;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace JALNERO.UI.WindowTools.Window
{
    /// <summary>
    /// A window of a GBWindowManager: title and icon, a body that minimise hides and, for a
    /// window holding other windows, a scrolled and zoomable content with a connector layer
    /// (made when first asked for). Its helper gives its right-click menu and takes the pick,
    /// follows its drags and is updated every frame.
    /// </summary>
    public class WindowController : MonoBehaviour, IPointerClickHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        /// <summary>
        /// Names a window of the manager's layout; empty for the windows made at run time.
        /// </summary>
        public string configurationId;
        public GBWindowManager GBWindowManager;
        public Text titleLabel;
        public Image iconImage;
        public Image backgroundImage;
        public GameObject body;
        [NonSerialized]
        public WindowContextMenu rightClickMenuCurrent;

        [SerializeField]
        private WindowScrollRect windowScrollRect;
        [SerializeField]
        private ConnectorManager windowConnectorManager;

        public bool minimised { get; private set; }

        private IWindowHelper helper;
        private Action<WindowController> moveCallback;
        private readonly List<WindowController> createdWindows = new List<WindowController>();
        private Vector3? layoutPosition;
        private Vector3 dragStartMouse;
        private Vector3 dragStartPosition;

        public WindowScrollRect scrollRect
        {
            get
            {
                if (windowScrollRect == null)
                {
                    windowScrollRect = UIFactory.child<WindowScrollRect>(body != null ? body.transform : transform, "Scroll view");
                }
                windowScrollRect.ensureContent();
                return windowScrollRect;
            }
        }

        public WindowContent content => scrollRect.content.GetComponent<WindowContent>();

        public ConnectorManager connectorManager
        {
            get
            {
                if (windowConnectorManager == null)
                {
                    windowConnectorManager = UIFactory.child<ConnectorManager>(content.transform, "Connectors");
                    windowConnectorManager.transform.SetAsFirstSibling();
                }
                return windowConnectorManager;
            }
        }

        public IWindowHelper GetWindowHelper()
        {
            return helper;
        }

        public void SetWindowHelper(IWindowHelper windowHelper)
        {
            helper = windowHelper;
        }

        public void setMoveCallback(Action<WindowController> callback)
        {
            moveCallback = callback;
        }

        /// <summary>
        /// A shown copy of the template inside this window's content, in the same manager.
        /// </summary>
        public WindowController CreateWindow(WindowController template)
        {
            WindowController window = Instantiate(template, content.transform, false);
            window.name = template.name;
            window.configurationId = "";
            window.GBWindowManager = GBWindowManager;
            window.gameObject.SetActive(true);
            createdWindows.Add(window);
            return window;
        }

        /// <summary>
        /// Closes a window made by CreateWindow; null does nothing.
        /// </summary>
        public void DestroyWindow(WindowController window)
        {
            createdWindows.RemoveAll(created => ReferenceEquals(created, window));
            if (window != null)
            {
                Destroy(window.gameObject);
            }
        }

        /// <summary>
        /// This window or the one under it with the given configuration id; null when none.
        /// </summary>
        public WindowController getByConfigurationId(string id)
        {
            return GetComponentsInChildren<WindowController>(true).FirstOrDefault(window => window.configurationId == id);
        }

        public void SetTitle(string title)
        {
            titleLabel = UIFactory.ensure(titleLabel, transform, "Title");
            titleLabel.text = title;
        }

        public void SetIcon(Sprite icon)
        {
            iconImage = UIFactory.ensure(iconImage, transform, "Icon");
            iconImage.sprite = icon;
        }

        public void SetWindowBackground(Sprite background)
        {
            backgroundImage = backgroundImage != null ? backgroundImage : UIFactory.own<Image>(gameObject);
            backgroundImage.sprite = background;
        }

        /// <summary>
        /// Moves the window (in its parent's space) and reports the move.
        /// </summary>
        public void SetPosition(Vector2 position)
        {
            transform.localPosition = new Vector3(position.x, position.y, transform.localPosition.z);
            moveCallback?.Invoke(this);
        }

        public Vector2 GetPosition()
        {
            return transform.localPosition;
        }

        public void minimise()
        {
            minimised = true;
            if (body != null)
            {
                body.SetActive(false);
            }
        }

        /// <summary>
        /// Shows the body again and brings the window to the front.
        /// </summary>
        public void restore()
        {
            minimised = false;
            if (body != null)
            {
                body.SetActive(true);
            }
            transform.SetAsLastSibling();
        }

        /// <summary>
        /// Opens the helper's menu at a world position (where the right click was); the menu is
        /// rightClickMenuCurrent until a pick or another menu closes it.
        /// </summary>
        public void openContextMenu(Vector3 position)
        {
            closeContextMenu();
            Dictionary<string, object> entries = helper?.getMenuData();
            if (entries != null && entries.Count > 0)
            {
                rightClickMenuCurrent = WindowContextMenu.open(this, position, entries);
            }
        }

        public void closeContextMenu()
        {
            if (rightClickMenuCurrent != null)
            {
                Destroy(rightClickMenuCurrent.gameObject);
            }
            rightClickMenuCurrent = null;
        }

        /// <summary>
        /// Hands a menu pick to the helper while the menu still marks the place, then closes it.
        /// </summary>
        public void menuOptionChosen(object value)
        {
            helper?.menuOptionSelected(value);
            closeContextMenu();
        }

        /// <summary>
        /// Back to the window's first layout: its first position, shown, with every window made
        /// inside it closed, its lines removed and its menu closed.
        /// </summary>
        public void resetLayout(GBWindowManager manager)
        {
            GBWindowManager = manager;
            if (layoutPosition == null)
            {
                layoutPosition = transform.localPosition;
            }
            transform.localPosition = layoutPosition.Value;
            foreach (WindowController window in createdWindows.ToList())
            {
                DestroyWindow(window);
            }
            if (windowConnectorManager != null)
            {
                windowConnectorManager.removeAllConnectors();
            }
            closeContextMenu();
            restore();
        }

        private void Update()
        {
            helper?.Update();
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Right)
            {
                openContextMenu(Input.mousePosition);
            }
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            dragStartMouse = Input.mousePosition;
            dragStartPosition = transform.position;
            helper?.OnBeginDrag(this);
        }

        /// <summary>
        /// The window follows the pointer from where the drag began.
        /// </summary>
        public void OnDrag(PointerEventData eventData)
        {
            Vector3 oldPosition = transform.position;
            transform.position = dragStartPosition + (Input.mousePosition - dragStartMouse);
            helper?.OnDrag(this, oldPosition - transform.position);
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            moveCallback?.Invoke(this);
            helper?.OnEndDrag(this);
        }
    }
}
