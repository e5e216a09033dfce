/*
 * Wraps a FrameworkElement so it can be placed on an ArrayMapPanel. AttachTo registers the wrapper
 * with the map and remembers the cell frame that holds it, and the position properties read that
 * frame. MapDynamicElement adds a heartbeat hook for derived types to fill in.
 */
namespace Torrerio.WindowsPhone.Common
{
    using System.Windows;

    public abstract class MapFrameworkElement
    {
        protected FrameworkElement _content;
        protected Size _size;

        protected internal ArrayMapPanelElementCellFrame _container;
        protected ArrayMapPanel _map;
        private bool _floatingInMap;
        
        public MapFrameworkElement(FrameworkElement content)
        {                   
            _content = content;
            // Size is read once from Width and Height. An unset Width or Height gives NaN, and
            // later changes to the content are not reflected.
            _size = new Size(_content.Width, _content.Height);
        }

        #region map management method
        public void AttachTo(ArrayMapPanel map, Point position, bool floating)
        {
            // Coordinates are truncated to int, so 2.7 becomes 2. The map is told first, then the
            // frame at that position is read; the as cast leaves _container null if that cell is
            // not an ArrayMapPanelElementCellFrame.
            map.AddElement(this, (int)position.X, (int)position.Y, floating);
            _map = map;
            _container = _map[position] as ArrayMapPanelElementCellFrame;
            _floatingInMap = floating;
        }

        public void DetachFromMap()
        {
            if (_map != null)
            {
                _map.RemoveElement(this);
                _map = null;
            }
            // Cleared even when no map was set.
            _container = null;
        }
        #endregion

        #region useful properties
        public Point PositionInMap
        {
            // Throws NullReferenceException before AttachTo or after DetachFromMap, because
            // _container is then null.
            get { return _container.Position; }
        }

        public int XInMap
        {
            get { return (int)(PositionInMap.X); }
        }

        public int YInMap
        {
            get { return (int)(PositionInMap.Y); }
        }

        public Size Size
        {
            get { return _size; }
        }

        public ArrayMapPanel Map
        {
            get { return _map; }         
        }

        public FrameworkElement UIElement
        {
            get { return _content;}
        }

        public ArrayMapPanelElementCellFrame Container
        {
            get { return _container; }          
        }

        public bool FloatingInMap
        {
            get { return _floatingInMap; }
        }

        abstract public bool IsBlocker { get;}

        #endregion
    }

    public abstract class MapDynamicElement : MapFrameworkElement
    {
        public MapDynamicElement(FrameworkElement content) : base(content) { }

        #region abstract method
        abstract public void ActionForHeartBeat();
        #endregion

        public void TakeHeartBeat()
        {            
            // Forwards each heartbeat to the derived type's action.
            ActionForHeartBeat();
        }
    }
}
