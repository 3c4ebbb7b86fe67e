/*
 * Keeps a fixed 800 by 600 play area divided into square cells, snaps mouse positions to cell
 * corners and draws a dotted background plus a cursor marker on the snapped point. The constructor
 * builds the dot bitmap once, which DrawStatic blits. UpdateWithMouse stores the snapped cursor
 * and a pressed state, which Draw then uses to pick the cursor pen. Cell size lives in static
 * fields, so every instance and the static snapping helper share it.
 */
using System.Drawing;

using Fenlenia;


namespace Epings
{
    /// <summary>
    /// An Epings game grid
    /// We currently have one global grid that is used as a static.
    /// </summary>
    public class GameGrid
    {
        /// <summary>
        /// Static, so a GridSize change through any instance affects all snapping; m_gridSizeX2
        /// stays 0 until a constructor or the GridSize setter runs, and until then the clamp bounds
        /// below collapse to 0..800 and 0..600.
        /// </summary>
        private static int m_gridSize = 40;
        private static int m_gridSizeX2 = 0;
        /// <summary>
        /// Selects the cursor pen in GetGridCursorPen; UpdateWithMouse only ever sets NORMAL or
        /// DOWN.
        /// </summary>
        public enum GridMouseState
        {
            GRID_MOUSE_NORMAL = 0,
            GRID_MOUSE_DOWN,
            GRID_MOUSE_HIGHLIGHT
        };

        /// <summary>
        /// Null until the first UpdateWithMouse, and Draw skips the cursor while it is null.
        /// </summary>
        private CPointBase m_gridCursorPos = null;
        private GridMouseState m_gridState;
        private Bitmap m_gridBackground = null;
        private Pen m_gridBackgroundPen = new Pen(Color.Blue, 1);
        private bool m_useGrid = true;
        private Pen m_gridColorNormal = new Pen(Color.White);
        private Pen m_gridColorDown = new Pen(Color.Blue);
        private Pen m_gridColorHighlight = new Pen(Color.Yellow);
        private CPointBase m_gridDrawPos = new CPointBase(0, 0);
        private CPointBase m_gridDrawSize = new CPointBase(800, 600);

        /// <summary>
        /// With size 40: m_gridSizeX2 is 80, the draw position is (80,80) and the draw size is
        /// (800-160+40, 600-160+40) = (680,480); the bitmap is built only here, so later GridSize
        /// changes do not redraw the dots.
        /// </summary>
        public GameGrid()
        {
            m_gridSizeX2 = m_gridSize + m_gridSize;
            m_gridDrawPos = new CPointBase(m_gridSizeX2, m_gridSizeX2);
            m_gridDrawSize = new CPointBase(800 - m_gridSizeX2 * 2 + m_gridSize, 600 - m_gridSizeX2 * 2 + m_gridSize);

            m_gridBackground = new Bitmap((int)m_gridDrawSize.x, (int)m_gridDrawSize.y);
            using (Graphics gfx = Graphics.FromImage(m_gridBackground))
            {
                // One 1x1 dot per cell corner, every m_gridSize pixels from the bitmap origin: x
                // steps 0..680 and y steps 0..480 at size 40.
                for (int x = 0; x < 800 - m_gridSizeX2; x += m_gridSize)
                {
                    for (int y = 0; y < 600 - m_gridSizeX2; y += m_gridSize)
                    {
                        gfx.DrawRectangle(m_gridBackgroundPen, x, y, 1, 1);
                    }
                }
            }
        }

        /// <summary>
        /// Per-frame overlay, drawn only when the grid is on and a cursor position exists.
        /// </summary>
        public void Draw(Graphics g)
        {
            if (m_useGrid && m_gridCursorPos != null)
            {
                Pen cur = GetGridCursorPen();
                g.DrawRectangle(cur, m_gridCursorPos.x, m_gridCursorPos.y, 1.0f, 1.0f);
                // A 6x6 ellipse whose top-left sits 2.5 pixels up and left of the snapped point,
                // so the ring roughly surrounds it.
                g.DrawEllipse(cur, -2.5f + m_gridCursorPos.x, -2.5f + m_gridCursorPos.y, 6.0f, 6.0f);
            }
        }

        /// <summary>
        /// The position handed over is the draw origin plus half the size: (80,80)+(340,240) =
        /// (420,320) at default size.
        /// </summary>
        public void DrawStatic(ref Graphics g)
        {
            if (m_useGrid && m_gridBackground != null)
            {
                CFenleniaRenderUtil.DrawImage(g, m_gridBackground, m_gridDrawPos + m_gridDrawSize * 0.5f, m_gridDrawSize);
            }
        }

        /// <summary>
        /// Unnamed enum values fall through to the normal pen.
        /// </summary>
        public Pen GetGridCursorPen()
        {
            switch (m_gridState)
            {
                case GridMouseState.GRID_MOUSE_NORMAL: return m_gridColorNormal;
                case GridMouseState.GRID_MOUSE_DOWN: return m_gridColorDown;
                case GridMouseState.GRID_MOUSE_HIGHLIGHT: return m_gridColorHighlight;
            }
            return m_gridColorNormal;
        }

        /// <summary>
        /// The cursor is always a clamped grid point, so Draw never marks a spot outside the play
        /// area.
        /// </summary>
        public void UpdateWithMouse(CPointBase mousePos, bool mousePressed)
        {
            m_gridCursorPos = GetGridPointAtPosition(mousePos);
            if (mousePressed)
            {
                m_gridState = GridMouseState.GRID_MOUSE_DOWN;
            }
            else
            {
                m_gridState = GridMouseState.GRID_MOUSE_NORMAL;
            }
        }

        /// <summary>
        /// Get the closest grid point by dividing by the grid size
        /// </summary>
        /// <param name="position">Position to get the grid point at</param>
        /// <returns>A new point at the grid spot</returns>
        public CPointBase GetGridPointAtPosition(CPointBase position)
        {
            // Subtracting half a cell before truncating rounds to the nearest corner: x=95 gives
            // (75/40)=1.875→1→40+40=80; x=100 gives 2→120; positions under half a cell truncate
            // toward zero to 40 and are then clamped.
            CPointBase gridPos = new CPointBase(m_gridSize + (int)((position.x - m_gridSize * 0.5f) / m_gridSize) * m_gridSize, m_gridSize + (int)((position.y - m_gridSize * 0.5f) / m_gridSize) * m_gridSize);

            // clamp to safe play area

            if (gridPos.x < m_gridSizeX2)
            {
                // At size 40 x is held to 80..720 and y to 80..520, one cell-pair in from each
                // edge of the fixed 800x600 area.
                gridPos.x = m_gridSizeX2;
            }
            else if (gridPos.x > 800 - m_gridSizeX2)
            {
                gridPos.x = 800 - m_gridSizeX2;
            }

            if (gridPos.y < m_gridSizeX2)
            {
                gridPos.y = m_gridSizeX2;
            }
            else if (gridPos.y > 600 - m_gridSizeX2)
            {
                gridPos.y = 600 - m_gridSizeX2;
            }
            return gridPos;
        }

        /// <summary>
        /// Same snapping as GetGridPointAtPosition, but a point outside the bounds yields null
        /// instead of being clamped, so callers can reject it; it needs no instance because it
        /// reads only the static sizes.
        /// </summary>
        public static CPointBase GetGridPointAtPositionStatic(CPointBase position)
        {
            CPointBase gridPos = new CPointBase(m_gridSize + (int)((position.x - m_gridSize * 0.5f) / m_gridSize) * m_gridSize, m_gridSize + (int)((position.y - m_gridSize * 0.5f) / m_gridSize) * m_gridSize);

            if (gridPos.x < m_gridSizeX2 || gridPos.x > 800 - m_gridSizeX2 || gridPos.y < m_gridSizeX2 || gridPos.y > 600 - m_gridSizeX2)
            {
                gridPos = null;
            }

            return gridPos;
        }

        //
        // Toggle the grid
        //
        public void ToggleGrid()
        {
            // Only Draw and DrawStatic read this flag; UpdateWithMouse keeps tracking the cursor
            // while the grid is hidden.
            m_useGrid = !m_useGrid;
        }

        public bool UseGrid
        {
            get { return m_useGrid; }
            set { m_useGrid = value; }
        }

        public int GridSize
        {
            get { return m_gridSize; }
            // Keeps m_gridSizeX2 in step, but leaves the background bitmap, m_gridDrawPos and
            // m_gridDrawSize as the constructor built them.
            set
            {
                m_gridSize = value;
                m_gridSizeX2 = value + value;
            }
        }


    }
}
