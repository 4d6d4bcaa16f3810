/*
 * The constructor hooks three preview mouse events on the element. A press records the start point
 * and whether a drag may begin. A move past the system drag distance starts a blocking DoDragDrop.
 * While the drag runs, a DragAdorner on the window content's adorner layer follows
 * PreviewDragOver. Releasing the button clears the pending press.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace ConUI
{
    /// <summary>
    /// Lets the clients of the client manager page be dragged onto a group (ListItem_Button takes the drop):
    /// a press and move on the element starts the drag with the UUIDs of the selected clients (a List&lt;string&gt;),
    /// and a faded copy of the element follows the pointer. A press on an element whose name is in the filter list,
    /// or on a scroll bar, starts no drag.
    /// </summary>
    public class AdornerHelper
    {
        /// <summary>
        /// Start point of the press in window-root coordinates, from GetPosition(null).
        /// </summary>
        private UIElement _element;
        private List<string> _filter;
        private Point _start;
        /// <summary>
        /// True from an unfiltered press until release or until a drag starts, so one press starts
        /// at most one drag.
        /// </summary>
        private bool _pressed = false;
        /// <summary>
        /// Non-null only while a drag with an adorner is in progress.
        /// </summary>
        private DragAdorner _adorner = null;

        public AdornerHelper(UIElement element, List<string> filter)
        {
            _element = element;
            // A null filter means only scroll bars block a drag.
            _filter = filter ?? new List<string>();
            _element.PreviewMouseLeftButtonDown += Element_PreviewMouseLeftButtonDown;
            _element.PreviewMouseMove += Element_PreviewMouseMove;
            _element.PreviewMouseLeftButtonUp += (s, e) => { _pressed = false; };
        }

        private void Element_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The press target is the innermost element clicked (OriginalSource), checked upward
            // to the element.
            _pressed = !IsFiltered(e.OriginalSource as DependencyObject);
            _start = e.GetPosition(null);
        }

        private bool IsFiltered(DependencyObject source)
        {
            while (source != null && source != _element)
            {
                if (source is ScrollBar)
                {
                    return true;
                }
                FrameworkElement fe = source as FrameworkElement;
                if (fe != null && _filter.Contains(fe.Name))
                {
                    return true;
                }
                // Content elements such as text runs are not Visuals, so for them the logical
                // parent is used.
                source = (source is Visual) ? VisualTreeHelper.GetParent(source) : LogicalTreeHelper.GetParent(source);
            }
            return false;
        }

        private void Element_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (!_pressed || e.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }
            Vector diff = _start - e.GetPosition(null);
            // The drag starts only once either axis moves at least the system's minimum drag
            // distance.
            if (System.Math.Abs(diff.X) < SystemParameters.MinimumHorizontalDragDistance &&
                System.Math.Abs(diff.Y) < SystemParameters.MinimumVerticalDragDistance)
            {
                return;
            }
            // Cleared before DoDragDrop, which blocks until the drop, so later moves in this press
            // are ignored.
            _pressed = false;

            List<string> uuids = GetSelectedUUIDs();
            if (uuids.Count == 0)
            {
                return;
            }

            // Without a window or an adorner layer, the drag still happens, just without the
            // moving picture.
            UIElement root = Window.GetWindow(_element) != null ? (UIElement)Window.GetWindow(_element).Content : null;
            AdornerLayer layer = (root != null) ? AdornerLayer.GetAdornerLayer(root) : null;
            DragEventHandler follow = (s, de) =>
            {
                if (_adorner != null)
                {
                    _adorner.SetPosition(de.GetPosition(root));
                }
            };
            if (layer != null)
            {
                _adorner = new DragAdorner(root, _element);
                layer.Add(_adorner);
                // AllowDrop is needed on the root so that PreviewDragOver fires over the whole
                // window and the picture can follow the pointer.
                root.AllowDrop = true;
                root.PreviewDragOver += follow;
            }
            try
            {
                DragDrop.DoDragDrop(_element, new DataObject(typeof(List<string>), uuids), DragDropEffects.Move);
            }
            finally
            {
                // The handler and picture are removed even if the drag throws.
                if (layer != null)
                {
                    root.PreviewDragOver -= follow;
                    layer.Remove(_adorner);
                    _adorner = null;
                }
            }
        }

        /// <summary>The UUIDs of the selected clients of the list the element is or stands in (the element's own client when it isn't selected).</summary>
        private List<string> GetSelectedUUIDs()
        {
            List<string> uuids = new List<string>();
            ListItem_ImageAgent agent = _element as ListItem_ImageAgent;
            // The owning ListBox is found from the item container, or else by walking visual
            // parents. When the element is not an agent item, it is taken to be the ListBox
            // itself.
            ListBox list = (agent != null) ? ItemsControl.ItemsControlFromItemContainer(agent) as ListBox ?? FindParentList(agent) : _element as ListBox;

            // An agent that is part of the selection carries the whole selection. For example,
            // with three items selected, dragging one of them sends three UUIDs, while dragging an
            // unselected item sends only its own UUID.
            if (list != null && (agent == null || list.SelectedItems.Contains(agent)))
            {
                foreach (object item in list.SelectedItems)
                {
                    // Selected items of other types add nothing.
                    if (item is ListItem_ImageAgent)
                    {
                        uuids.Add((item as ListItem_ImageAgent).UUID());
                    }
                    else if (item is ListViewItem_ClientDetail)
                    {
                        uuids.Add((item as ListViewItem_ClientDetail).UUID);
                    }
                }
            }
            else if (agent != null)
            {
                uuids.Add(agent.UUID());
            }
            return uuids;
        }

        private static ListBox FindParentList(DependencyObject child)
        {
            DependencyObject parent = VisualTreeHelper.GetParent(child);
            while (parent != null && !(parent is ListBox))
            {
                parent = VisualTreeHelper.GetParent(parent);
            }
            return parent as ListBox;
        }

        /// <summary>A faded picture of the dragged element drawn at the pointer.</summary>
        private class DragAdorner : Adorner
        {
            private Rectangle _picture;
            private Point _position;

            /// <summary>
            /// A VisualBrush of the dragged element at 60% opacity, sized to the element. Hit
            /// testing is off so the drop target under the pointer still gets the drag events.
            /// </summary>
            public DragAdorner(UIElement adorned, UIElement dragged) : base(adorned)
            {
                Size size = dragged.RenderSize;
                _picture = new Rectangle() { Width = size.Width, Height = size.Height, Opacity = 0.6, IsHitTestVisible = false };
                _picture.Fill = new VisualBrush(dragged);
                IsHitTestVisible = false;
                AddVisualChild(_picture);
            }

            /// <summary>
            /// Asking the layer to update makes it call GetDesiredTransform again with the new
            /// position.
            /// </summary>
            public void SetPosition(Point position)
            {
                _position = position;
                AdornerLayer layer = Parent as AdornerLayer;
                if (layer != null)
                {
                    layer.Update(AdornedElement);
                }
            }

            protected override Size MeasureOverride(Size constraint)
            {
                _picture.Measure(constraint);
                return _picture.DesiredSize;
            }

            protected override Size ArrangeOverride(Size finalSize)
            {
                // The picture stays at its desired size at the origin; it is moved only through
                // the transform.
                _picture.Arrange(new Rect(_picture.DesiredSize));
                return finalSize;
            }

            /// <summary>
            /// The translation is added after the base transform, so the picture's corner sits at
            /// the pointer position measured against the root.
            /// </summary>
            public override GeneralTransform GetDesiredTransform(GeneralTransform transform)
            {
                GeneralTransformGroup group = new GeneralTransformGroup();
                group.Children.Add(base.GetDesiredTransform(transform));
                group.Children.Add(new TranslateTransform(_position.X, _position.Y));
                return group;
            }

            /// <summary>
            /// The picture is the only visual child, so every index returns it.
            /// </summary>
            protected override int VisualChildrenCount { get { return 1; } }

            protected override Visual GetVisualChild(int index) { return _picture; }
        }
    }
}
