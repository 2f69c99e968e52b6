// Stand-in for the Navsuite shell's focus handling (Torrimex.Navsuite.Common.UI): the focusable
// contract, the spatial focus policy and the manager that moves focus with the arrow keys.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Torrimex.Navsuite.Common.UI
{
    /// <summary>
    /// A spatial focus request: the direction of the arrow key pressed.
    /// </summary>
    public enum FocusRequest
    {
        Up,
        Down,
        Left,
        Right
    }

    /// <summary>
    /// An item that the pane's focus manager can move to with the keys.
    /// </summary>
    public interface IFocusable
    {
        Control Parent { get; }
        Size FocusSize { get; }
        Point FocusCenter { get; }
        bool CanGetFocus { get; }
        bool ShowFocus { get; set; }
        bool HandleFocusRequest(FocusRequest req);
        void ReceiveFocusFrom(IFocusable previous);
        bool HandleTickKey();
        bool HandleCrossKey();
    }
}

namespace Torrimex.Navsuite.Common.UI
{
    /// <summary>
    /// Spatial focus policy: the weight given to the distance along one axis when the
    /// nearest focusable in the direction of an arrow key is chosen.
    /// </summary>
    public class FocusPolicy2D
    {
        public enum Axis
        {
            X,
            Y
        }

        private Axis _axis;
        private int _weight;

        public FocusPolicy2D(Axis prAxis, int prWeight)
        {
            _axis = prAxis;
            _weight = prWeight;
        }

        /// <summary>
        /// The cost of moving between two centres; the weighted axis counts _weight times.
        /// </summary>
        internal long Cost(Point prFrom, Point prTo)
        {
            long dx = Math.Abs(prTo.X - prFrom.X);
            long dy = Math.Abs(prTo.Y - prFrom.Y);
            return _axis == Axis.Y ? dx + dy * _weight : dx * _weight + dy;
        }
    }

    /// <summary>
    /// Keeps the focusable items of a pane and the one that has the focus; arrow keys move
    /// the focus to the nearest focusable in their direction, the tick and cross keys go to it.
    /// </summary>
    public class PaneFocusManager
    {
        private List<IFocusable> _focusables = new List<IFocusable>();
        private FocusPolicy2D _policy = new FocusPolicy2D(FocusPolicy2D.Axis.Y, 1);
        private IFocusable _focused;

        public void SetPolicy(FocusPolicy2D prPolicy)
        {
            _policy = prPolicy;
        }

        /// <summary>
        /// Collects the focusables inside the given controls; prClear drops the ones collected before.
        /// </summary>
        public void SetFocusableControls(bool prClear, params Control[] prControls)
        {
            if (prClear)
            {
                _focusables.Clear();
            }

            foreach (Control control in prControls)
            {
                if (control != null)
                {
                    Collect(control);
                }
            }
        }

        private void Collect(Control prControl)
        {
            if (prControl is IFocusable)
            {
                _focusables.Add((IFocusable)prControl);
                return;
            }

            foreach (Control child in prControl.Controls)
            {
                Collect(child);
            }
        }

        public void SetFocus(IFocusable prFocusable)
        {
            IFocusable previous = _focused;

            if (previous != null && previous != prFocusable)
            {
                previous.ShowFocus = false;
            }

            _focused = prFocusable;

            if (prFocusable != null)
            {
                prFocusable.ReceiveFocusFrom(previous);
                prFocusable.ShowFocus = true;
            }
        }

        /// <summary>
        /// Moves the focus as an arrow key asks: first the focused item may handle it, else the
        /// nearest focusable in that direction gets the focus.
        /// </summary>
        public bool Move(FocusRequest prRequest)
        {
            if (_focused != null && _focused.HandleFocusRequest(prRequest))
            {
                return true;
            }

            if (_focused == null)
            {
                IFocusable first = _focusables.Find(f => f.CanGetFocus);
                SetFocus(first);
                return first != null;
            }

            Point from = ScreenCenter(_focused);
            IFocusable best = null;
            long bestCost = long.MaxValue;

            foreach (IFocusable candidate in _focusables)
            {
                if (candidate == _focused || !candidate.CanGetFocus)
                {
                    continue;
                }

                Point to = ScreenCenter(candidate);
                int dx = to.X - from.X;
                int dy = to.Y - from.Y;
                bool inDirection = (prRequest == FocusRequest.Right && dx > 0) || (prRequest == FocusRequest.Left && dx < 0)
                    || (prRequest == FocusRequest.Down && dy > 0) || (prRequest == FocusRequest.Up && dy < 0);
                long cost = _policy.Cost(from, to);

                if (inDirection && cost < bestCost)
                {
                    best = candidate;
                    bestCost = cost;
                }
            }

            if (best != null)
            {
                SetFocus(best);
            }

            return best != null;
        }

        public bool HandleTickKey()
        {
            return _focused != null && _focused.HandleTickKey();
        }

        public bool HandleCrossKey()
        {
            return _focused != null && _focused.HandleCrossKey();
        }

        /// <summary>
        /// The focus centre in the coordinates of the top-level control.
        /// </summary>
        private static Point ScreenCenter(IFocusable prFocusable)
        {
            Point center = prFocusable.FocusCenter;

            for (Control parent = prFocusable.Parent; parent != null; parent = parent.Parent)
            {
                center.Offset(parent.Location);
            }

            return center;
        }
    }
}
