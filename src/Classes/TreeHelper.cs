/*
 * Extension helpers for walking WPF element trees up and down. Going up, GetParentObject prefers
 * the logical parent and falls back to the visual parent, and TryFindParent repeats that step
 * until it reaches an ancestor of the requested type. Going down, GetChildObjects yields logical
 * children of content and framework elements and visual children of anything else.
 * GetChildControls recurses through GetChildObjects to collect every descendant of a type.
 * TryFindFromPoint hit-tests a point and then climbs with TryFindParent.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace WintoolNET209.Classes
{
    static public class TreeHelper
    {
        #region Find parent

        /// <summary>
        /// The search starts from the parent, so child itself is never returned even when it is a
        /// T; the result is null when no ancestor matches.
        /// </summary>
        public static T TryFindParent<T>(this DependencyObject child) where T : DependencyObject
        {
            DependencyObject parentObject = child.GetParentObject();

            if (parentObject == null) return null;

            T parent = parentObject as T;
            if (parent != null)
                return parent;
            return TryFindParent<T>(parentObject);
        }

        /// <summary>
        /// For a content element, ContentOperations.GetParent is tried before
        /// FrameworkContentElement.Parent, and null comes back without consulting the visual tree.
        /// A framework element without a logical parent, and any other object, falls back to
        /// VisualTreeHelper.GetParent.
        /// </summary>
        public static DependencyObject GetParentObject(this DependencyObject child)
        {
            if (child == null) return null;
            ContentElement contentElement = child as ContentElement;

            if (contentElement != null)
            {
                DependencyObject parent = ContentOperations.GetParent(contentElement);
                if (parent != null) return parent;

                FrameworkContentElement fce = contentElement as FrameworkContentElement;
                return fce != null ? fce.Parent : null;
            }

            FrameworkElement frameworkElement = child as FrameworkElement;
            if (frameworkElement != null)
            {
                DependencyObject parent = frameworkElement.Parent;
                if (parent != null) return parent;
            }

            return VisualTreeHelper.GetParent(child);
        }

        #endregion // Find parent

        #region Find children

        /// <summary>
        /// Depth-first: each matching child is yielded before its own descendants, source itself is
        /// not included, and a null source yields nothing.
        /// </summary>
        public static IEnumerable<T> GetChildControls<T>(DependencyObject source) where T : DependencyObject
        {
            if (source != null)
            {
                var childs = GetChildObjects(source);
                foreach (DependencyObject child in childs)
                {
                    //analyze if children match the requested type
                    if (child != null && child is T)
                    {
                        yield return (T)child;
                    }

                    //recurse tree
                    foreach (T descendant in GetChildControls<T>(child))
                    {
                        yield return descendant;
                    }
                }
            }
        }



        /// <summary>
        /// Logical children that are not dependency objects, such as plain strings, are skipped.
        /// </summary>
        public static IEnumerable<DependencyObject> GetChildObjects(this DependencyObject parent)
        {
            if (parent == null) yield break;

            if (parent is ContentElement || parent is FrameworkElement)
            {
                //use the logical tree for content / framework elements
                foreach (object obj in LogicalTreeHelper.GetChildren(parent))
                {
                    var depObj = obj as DependencyObject;
                    if (depObj != null) yield return (DependencyObject)obj;
                }
            }
            else
            {
                //use the visual tree per default
                int count = VisualTreeHelper.GetChildrenCount(parent);
                for (int i = 0; i < count; i++)
                {
                    yield return VisualTreeHelper.GetChild(parent, i);
                }
            }
        }

        #endregion // Find children

        #region Find element from position


        /// <summary>
        /// point is in reference's coordinates, and the hit element itself is returned when it is
        /// already a T.
        /// </summary>
        public static T TryFindFromPoint<T>(UIElement reference, Point point) where T : DependencyObject
        {
            DependencyObject element = reference.InputHitTest(point) as DependencyObject;
            if (element == null) return null;
            if (element is T) return (T)element;
            return TryFindParent<T>(element);
        } // TryFindFromPoint()

        #endregion // Find element from position
    } // TreeHelper
}
