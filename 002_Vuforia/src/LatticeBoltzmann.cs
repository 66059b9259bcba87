/*
 * Simulates two-dimensional fluid flow with a nine-direction lattice Boltzmann scheme on a width ×
 * height grid. Each cell has a CellType and nine float populations, stored in flat arrays. After
 * init, callers mark cells as solid, sink, source or fixed-velocity, push velocity or pressure
 * into disks of cells, and advance time by calling stream and then collide. stream reads
 * m_fi_current and writes m_fi_next, and collide reads m_fi_next and writes back into
 * m_fi_current, so the buffers never need swapping. velocities reads m_fi_current and paints the
 * momentum of each cell into a texture.
 */
using UnityEngine;

public class LatticeBoltzmann 
{

    /// <summary>
    /// Decides how a cell behaves in stream. Only TYPE_FLUID cells are updated there. A fluid cell
    /// pulls populations from fluid and fixed-velocity neighbours, bounces back off solid ones, and
    /// takes a fixed rest equilibrium from sinks (density 0.5) and sources (density 2).
    /// </summary>
    public enum CellType : int
    {
        TYPE_FLUID = 0, 
        TYPE_SOLID = 1, 
        TYPE_FIXED_VELOCITY = 2, 
        TYPE_SINK = 3, 
        TYPE_SOURCE = 4
    };

    /// <summary>
    /// Feeds computeDerivedParameters, where the time step is sqrt(this × m_delta_x / |m_gravity|).
    /// </summary>
    private const float m_gravity_compressibility = 0.0001f;

    private float m_kinematic_viscosity; // (in meters squared per second)
    private float m_domain_size;  // Physical size in meters
    private int   m_grid_resolution_x;
    private int   m_grid_resolution_y;

    /// <summary>
    /// Largest momentum magnitude seen by collide across all steps, because collide only raises it
    /// and nothing resets it.
    /// </summary>
    private float m_u_max;

    private float m_delta_x; // Meters per grid cell
    private float m_delta_t; // Seconds per time step

    /// <summary>
    /// Viscosity in lattice units, m_kinematic_viscosity × m_delta_t / m_delta_x²; it sets
    /// m_lattice_omega.
    /// </summary>
    private float m_lattice_viscosity;
    /// <summary>
    /// Relaxation rate used in collide, 1 / (3·m_lattice_viscosity + 0.5).
    /// </summary>
    private float m_lattice_omega;

    /// <summary>
    /// Lattice weights for directions 0..8 in the order of _velVectors. They sum to 1, so a cell
    /// holding exactly these values has density 1 and zero velocity; the code uses them as the rest
    /// equilibrium.
    /// </summary>
    private readonly float[] _weights = new[]
    {
        4f/9, 
        1f/9, 1f/9, 1f/9, 1f/9, 
        1f/36, 1f/36, 1f/36, 1f/36
    };

    /// <summary>
    /// _opposite[k] is the direction whose vector is the negation of _velVectors[k], for example 5
    /// (1,1) and 6 (-1,-1). stream uses it to find upstream neighbours and for bounce-back.
    /// </summary>
    private readonly int[] _opposite = new[]
    {
         0, 
         2, 1, 
         4, 3,
         6, 5,
         8, 7
    };

    /// <summary>
    /// Direction k of a cell's populations moves along this vector: 0 rest, 1..4 along the axes,
    /// 5..8 along the diagonals. m_offset and the edge tables in stream depend on this order.
    /// </summary>
    private readonly Vector2[] _velVectors = new[]
    {
        new Vector2(0, 0),
        new Vector2(1, 0),
        new Vector2(-1, 0),
        new Vector2(0, 1),
        new Vector2(0, -1),
        new Vector2(1, 1),
        new Vector2(-1, -1),
        new Vector2(-1, 1),
        new Vector2(1, -1)
    };

    /// <summary>
    /// Only its magnitude is read, to scale m_delta_t.
    /// </summary>
    private Vector2 m_gravity = new Vector2(0, -9.81f); // Meters/sec

    /// <summary>
    /// Nine floats per cell, laid out cell by cell: population k of cell (x, y) sits at (x +
    /// y·width)·9 + k.
    /// </summary>
    private float[] m_fi_current; // input  (current)
    private float[] m_fi_next;    // output (next)
    /// <summary>
    /// One entry per cell, indexed x + y·width. That is the population index divided by 9.
    /// </summary>
    private      CellType[] m_type;      // static, fluid, ...
    /// <summary>
    /// Distance in m_fi_current to the same population of the neighbour in direction k, matching
    /// _velVectors[k].
    /// </summary>
    private          int[]  m_offset;    // indicates offset within grid    

    public LatticeBoltzmann()
    {
    }

    /// <summary>
    /// Must be called before any other method, since it allocates every array. It also resets all
    /// cells to fluid at rest.
    /// </summary>
    public void init(int width, int height, float domain_size, float kinematic_viscosity)
    {
        m_grid_resolution_x = width;
        m_grid_resolution_y = height;

        m_fi_current = new float[m_grid_resolution_y * m_grid_resolution_x * 9];
        m_fi_next    = new float[m_grid_resolution_y * m_grid_resolution_x*9];
        m_type       = new CellType[m_grid_resolution_y * m_grid_resolution_x];

        // For width 100: offsets 1 and 2 are ±9 (one cell along x), 3 and 4 are ±900 (one row),
        // and diagonal 5 is 9 + 900 = 909.
        m_offset = new int[9];
        m_offset[0] = (0); 
        m_offset[1] = (9); 
        m_offset[2] = (-9); 
        m_offset[3] = (9 * (m_grid_resolution_x)); 
        m_offset[4] = (9 * (-m_grid_resolution_x));
        m_offset[5] = (m_offset[1] + m_offset[3]);
        m_offset[6] = (m_offset[2] + m_offset[4]);
        m_offset[7] = (m_offset[2] + m_offset[3]);
        m_offset[8] = (m_offset[1] + m_offset[4]);

        m_domain_size = domain_size;

        m_kinematic_viscosity = kinematic_viscosity; // Ex: 0.000001845 (air), 0.00559881296373 (glycerol)

        // Derived parameters need m_domain_size and m_kinematic_viscosity set first.
        // clearObstacles needs the arrays allocated above.
        computeDerivedParameters();

        clearObstacles();
    }

    /// <summary>
    /// No bounds check. A y outside the grid throws. An x outside 0..width-1 lands on a cell in
    /// another row if the flat index stays inside the array. Populations are left unchanged because
    /// stream ignores them for sinks.
    /// </summary>
    public void addSink(int x, int y)
    {
        m_type[(x) + (y) * m_grid_resolution_x] = CellType.TYPE_SINK;
    }

    /// <summary>
    /// Marks the cells whose distance from (s_x, s_y) is at most rad. The scan runs from
    /// floor(centre − rad) up to, but not including, ceil(centre + rad), clipped to the grid. For
    /// rad 1 at (10,10) it marks (10,10), (9,10) and (10,9). For rad 0 it marks nothing.
    /// </summary>
    public void addSink(int s_x, int s_y, float rad)
    {
        var pos = new Vector2(s_x, s_y);

        for (var y = Mathf.Max(0, Mathf.FloorToInt(pos.y - rad)); y < Mathf.Min(m_grid_resolution_y, Mathf.CeilToInt(pos.y + rad)); y++)
        {
            for (var x = Mathf.Max(0, Mathf.FloorToInt(pos.x - rad)); x < Mathf.Min(m_grid_resolution_x, Mathf.CeilToInt(pos.x + rad)); x++)
            {
                if ((pos - new Vector2(x, y)).magnitude > rad)
                    continue;

                m_type[(x) + (y) * m_grid_resolution_x] = CellType.TYPE_SINK;
            }
        }
    }

    public void addSource(int x, int y)
    {
        m_type[(x) + (y) * m_grid_resolution_x] = CellType.TYPE_SOURCE;
    }

    /// <summary>
    /// Same disk scan as the radius version of addSink, but marks sources.
    /// </summary>
    public void addSource(int s_x, int s_y, float rad)
    {
        var pos = new Vector2(s_x, s_y);

        for (var y = Mathf.Max(0, Mathf.FloorToInt(pos.y - rad)); y < Mathf.Min(m_grid_resolution_y, Mathf.CeilToInt(pos.y + rad)); y++)
        {
            for (var x = Mathf.Max(0, Mathf.FloorToInt(pos.x - rad)); x < Mathf.Min(m_grid_resolution_x, Mathf.CeilToInt(pos.x + rad)); x++)
            {
                if ((pos - new Vector2(x, y)).magnitude > rad)
                    continue;

                m_type[(x) + (y) * m_grid_resolution_x] = CellType.TYPE_SOURCE;
            }
        }
    }

    //  Marking a cell as a solid obstacle. When the simulation is initialized a velocity of zero should
    //  be assigned to the cell and the equilibrium distribution should be assigned as the particle
    //  distribution function. 
    public void addSolid(int x, int y)
    {
        // stream and collide never rewrite solid cells, so these rest values stay. Fluid
        // neighbours bounce off the cell instead of reading them, and velocities shows the cell as
        // zero velocity.
        m_type[(x) + (y) * m_grid_resolution_x] = CellType.TYPE_SOLID;
        for (var i = 0; i < 9; i++)
            m_fi_current[((x) + (y) * m_grid_resolution_x) * 9 + i] = _weights[i]; // Weight == Equilibrium
    }

    // When the size of the obstacle is smaller than the Lattice cell it will behave as a random
    // force inducing point resulting in a chaotic behaviour. Thus it is recommended to use a
    // size greater than 5 cells if the obstacle is to represent a body. 
    public void addSolidLine(int x, int y, int to_x, int to_y)
    {
        // Walks from (x, y) toward (to_x, to_y) in unit steps and truncates each point to
        // integers. For (2,2)→(5,6): the direction is (0.6,0.8), the length is 5, and steps i =
        // 0..4 mark (2,2), (2,2), (3,3), (3,4) and (4,5). The endpoint (5,6) is marked after the
        // loop.
        var direction = new Vector2(to_x - x, to_y - y);
        float length = direction.magnitude;
        direction.Normalize();

        for (var i = 0; i < length; i++)
        {
            // walking from A to B - ignoring the very last iteration
            var nextX = Mathf.Max(1, Mathf.Min(m_grid_resolution_x - 1, (int)(x + direction.x * i)));
            // Each coordinate is clamped into 1..size−1, so a line can reach the right and
            // bottom-most index but never row or column 0.
            var nextY = Mathf.Max(1, Mathf.Min(m_grid_resolution_y - 1, (int)(y + direction.y * i)));
            m_type[(nextX) + (nextY) * m_grid_resolution_x] = CellType.TYPE_SOLID;
            for (var j = 0; j < 9; j++)
                m_fi_current[((nextX) + (nextY) * m_grid_resolution_x) * 9 + j] = _weights[j]; // Weight == Equilibrium
        }

        // Handles the very last point - including the last iteration with above code
        to_x = Mathf.Max(1, Mathf.Min(m_grid_resolution_x - 1, to_x));
        // The endpoint gets the same clamp. When both points coincide, the length is 0 and the
        // loop does not run, so only this cell is marked.
        to_y = Mathf.Max(1, Mathf.Min(m_grid_resolution_y - 1, to_y));
        m_type[(to_x) + (to_y) * m_grid_resolution_x] = CellType.TYPE_SOLID;
        for (var i = 0; i < 9; i++)
            m_fi_current[(to_x + to_y * m_grid_resolution_x) * 9 + i] = _weights[i]; // Weight == Equilibrium
    }

    /// <summary>
    /// Sums the momentum of one cell from m_fi_current. It returns false when either component is
    /// NaN. Infinite values still return true. There is no bounds check on the coordinates.
    /// </summary>
    public bool checkVelocity(int vel_x, int vel_y)
    {
        var velocity = Vector2.zero;
        for (var i = 0; i < 9; i++)
            velocity += _velVectors[i] * m_fi_current[(vel_x + vel_y * m_grid_resolution_x) * 9 + i];

        return !float.IsNaN(velocity.x) && !float.IsNaN(velocity.y);
    }

    /// <summary>
    /// Replaces the velocity of each non-solid, non-fixed cell in the disk with vel and keeps its
    /// density and the non-equilibrium part of its populations. The scan is clipped to 1..size−2,
    /// so border cells are never touched.
    /// </summary>
    public void setVelocity(int vel_x, int vel_y, Vector2 vel, float rad)
    {
        var pos = new Vector2(vel_x, vel_y);

        for (var y = Mathf.Max(1, Mathf.FloorToInt(pos.y - rad)); y < Mathf.Min(m_grid_resolution_y-1, Mathf.CeilToInt(pos.y + rad)); y++)
        {
            for (var x = Mathf.Max(1, Mathf.FloorToInt(pos.x - rad)); x < Mathf.Min(m_grid_resolution_x-1, Mathf.CeilToInt(pos.x + rad)); x++)
            {
                if ((pos - new Vector2(x, y)).magnitude > rad)
                    continue;

                var type = m_type[(x) + (y) * m_grid_resolution_x];
                if (type == CellType.TYPE_SOLID || type == CellType.TYPE_FIXED_VELOCITY) // Ignore these cells
                    continue;


                // Doing Chapman-Enskog re-normalization to avoid compressibility errors


                // Step 1: calculate macro density & velocity
                float density = 0f;
                Vector2 velocity = Vector2.zero;
                // The momentum Σ c_k f_k is used directly as velocity, without dividing by
                // density, consistent with collide.
                for (var k = 0; k < 9; k++)
                {
                    density += m_fi_current[((x) + (y) * m_grid_resolution_x) * 9 + k];
                    velocity += _velVectors[k] * m_fi_current[((x) + (y) * m_grid_resolution_x) * 9 + k];
                }

                // Step 2: get the non-equilibrium part
                float[] f_noneq = new float[9];
                for (var k = 0; k < 9; k++)
                {
                    float c_dot_v = Vector2.Dot(velocity, _velVectors[k]);
                    // Both this equilibrium and the one in step 3 subtract _weights[k], so the
                    // offset cancels in f_noneq + new equilibrium.
                    float equi = _weights[k] * (density + 3 * c_dot_v + 4.5f * (c_dot_v * c_dot_v) - 1.5f * Vector2.Dot(velocity, velocity)) - _weights[k];
                    f_noneq[k] = m_fi_current[((x) + (y) * m_grid_resolution_x) * 9 + k] - (equi);
                }

                // Step 3: Get the new equilibrium based on our desired velocity
                for (var k = 0; k < 9; k++)
                {
                    float c_dot_v = Vector2.Dot(vel, _velVectors[k]);
                    // The net change per direction is w_k(3c·v + 4.5(c·v)² − 1.5v²) − w_k(3c·u +
                    // 4.5(c·u)² − 1.5u²). Its sum over k is zero, so density is unchanged, while
                    // momentum moves from u to vel.
                    float equi = (_weights[k] * (density + 3 * c_dot_v + 4.5f * (c_dot_v * c_dot_v) - 1.5f * Vector2.Dot(vel, vel))) - _weights[k];
                    // Step 4: Use newequil + noneqvel to get the new distribution based on what we want
                    m_fi_current[((x) + (y) * m_grid_resolution_x) * 9 + k] = equi + f_noneq[k];
                }
            }
        }
    }

    // Applies a pressure to the specified cell. Determines the corresponding velocity to be applied to all its edges
    public void setPressure(int px, int py, float pressure, float rad)
    {
        // Only the rest population (k = 0) of each non-solid cell in the disk is overwritten with
        // pressure, and the moving populations stay. A cell at rest with density 1 and pressure 1
        // ends with rest 1 instead of 4/9, so its density becomes 14/9.
        var pos = new Vector2(px, py);

        for (var y = Mathf.Max(1, Mathf.FloorToInt(pos.y - rad)); y < Mathf.Min(m_grid_resolution_y-1, Mathf.CeilToInt(pos.y + rad)); y++)
        {
            for (var x = Mathf.Max(1, Mathf.FloorToInt(pos.x - rad)); x < Mathf.Min(m_grid_resolution_x-1, Mathf.CeilToInt(pos.x + rad)); x++)
            {
                if ((pos - new Vector2(x, y)).magnitude > rad)
                    continue;

                if (m_type[(x) + (y) * m_grid_resolution_x] == CellType.TYPE_SOLID) // Ignore these cells
                    continue;

                m_fi_current[((x) + (y) * m_grid_resolution_x) * 9] = pressure;
            }
        }
    }

    /// <summary>
    /// Changes only the type of each cell in the disk, clipped to 1..size−2. Unlike addSolid,
    /// populations are left as they are, so a cell turned solid here keeps whatever momentum it had
    /// when velocities reads it.
    /// </summary>
    public void setCellType(int tx, int ty, CellType type, float rad)
    {
        var pos = new Vector2(tx, ty);
        for (var y = Mathf.Max(1, Mathf.FloorToInt(pos.y - rad)); y < Mathf.Min(m_grid_resolution_y-1, Mathf.CeilToInt(pos.y + rad)); y++)
        {
            for (var x = Mathf.Max(1, Mathf.FloorToInt(pos.x - rad)); x < Mathf.Min(m_grid_resolution_x-1, Mathf.CeilToInt(pos.x + rad)); x++)
            {
                if ((pos - new Vector2(x, y)).magnitude > rad)
                    continue;

                m_type[(x) + (y) * m_grid_resolution_x] = type;
            }
        }
    }

    /// <summary>
    /// res must be at least width × height pixels. Each pixel gets red = 0.5 + momentum.x and green
    /// = 0.5 + momentum.y. For example, momentum (0.1, −0.05) gives (0.6, 0.45, 0, 1), and a fluid
    /// at rest shows as (0.5, 0.5, 0, 1).
    /// </summary>
    public Texture2D velocities(Texture2D res)
    {
        int cellIndex;
        int cellOffset;

        for (var y = 0; y < m_grid_resolution_y; y++)
        {
            for (var x = 0; x < m_grid_resolution_x; x++)
            {
                cellIndex = x + y * m_grid_resolution_x;
                cellOffset = cellIndex * 9;

                float density = 0f;
                Vector2 velocity = Vector2.zero;
                for (int i = 0; i < 9; i++)
                {
                    var fi = m_fi_current[cellOffset + i];
                    density += fi;
                    velocity += _velVectors[i] * fi;
                }

                var col = new Color(0.5f, 0.5f, 0, 1);
                col.r += velocity.x;
                col.g += velocity.y;
                res.SetPixel(x, y, col);
            }
        }
        // SetPixel only changes the CPU copy; Apply uploads it so the texture shows the new
        // values.
        res.Apply();
        return res;
    }

    /// <summary>
    /// Pull-style streaming from m_fi_current into m_fi_next, for fluid cells only. Interior cells
    /// come first, then the four borders excluding corners, then each corner. Populations whose
    /// upstream cell would lie outside the grid are reset to _weights, the rest equilibrium at
    /// density 1.
    /// </summary>
    public void stream()
    {
        int index;

        // X-axis bounds
        for (var j = 1; j < m_grid_resolution_y - 1; j++)
        {
            // Y-axis bounds
            for (var i = 1; i < m_grid_resolution_x - 1; i++)
            {
                index = (i + j * m_grid_resolution_x) * 9;
                // Non-fluid cells get no write, so their m_fi_next values stay as they were, and
                // collide ignores them.
                if (m_type[index / 9] == CellType.TYPE_FLUID)
                {
                    for (var l = 0; l < 9; l++)
                    {
                        // The neighbour one step against direction l is where population l comes
                        // from. For l = 1 (+x) that is the cell at x−1.
                        int neighbor = index + m_offset[_opposite[l]];

                        switch (m_type[neighbor / 9])
                        {
                            case CellType.TYPE_FIXED_VELOCITY:
                                // Fixed-velocity cells are never rewritten by stream or collide,
                                // so neighbours keep pulling their stored populations each step.
                                m_fi_next[index + l] = m_fi_current[neighbor + l];
                                break;

                            case CellType.TYPE_FLUID:
                                m_fi_next[index + l] = m_fi_current[neighbor + l];
                                break;

                            case CellType.TYPE_SOLID:
                                // Bounce-back: the population that would have come from the solid
                                // is this cell's own population heading into it.
                                m_fi_next[index + l] = m_fi_current[index + _opposite[l]];
                                break;

                            case CellType.TYPE_SINK:
                                // A sink supplies the rest equilibrium at density 0.5, whatever it
                                // stores itself.
                                m_fi_next[index + l] = _weights[l] * 0.5f; // Weight == Equilibrium
                                break;

                            case CellType.TYPE_SOURCE:
                                // A source supplies the rest equilibrium at density 2.
                                m_fi_next[index + l] = _weights[l] * 2f;  // Weight == Equilibrium
                                break;

                            default:
                                // Reached only by a CellType value outside the five named members.
                                // m_fi_next[index + l] is then left unchanged.
                                Debug.Log("No such type " + m_type[neighbor / 9]);
                                break;
                        }
                    }
                }
            }
        }

        // Y-Axis edges
        for (var i = 1; i < m_grid_resolution_x - 1; i++)
        {
            // A row of pixels at the top of the image
            index = (i + (0) * m_grid_resolution_x) * 9; // Converting from 2D to 1D array indexing
            // Row y = 0. Directions 3, 5 and 7 have +y components, so their upstream cell is at y
            // = −1.
            if (m_type[index / 9] == CellType.TYPE_FLUID)
            {
                for (var l = 0; l < 9; l++)
                {
                    int neighbor = index + m_offset[_opposite[l]];

                    if (l == 3 || l == 5 || l == 7)
                        m_fi_next[index + l] = _weights[l];

                    else
                    {
                        // Not using OPPOSITE here (North/South)
                        switch (m_type[neighbor / 9])
                        {
                            case CellType.TYPE_FIXED_VELOCITY:
                                m_fi_next[index + l] = m_fi_current[neighbor + l];
                                break;

                            case CellType.TYPE_FLUID:
                                m_fi_next[index + l] = m_fi_current[neighbor + l];
                                break;

                            case CellType.TYPE_SOLID:
                                m_fi_next[index + l] = m_fi_current[index + _opposite[l]];
                                break;

                            case CellType.TYPE_SINK:
                                m_fi_next[index + l] = _weights[l] * 0.5f; // Weight == Equilibrium
                                break;

                            case CellType.TYPE_SOURCE:
                                m_fi_next[index + l] = _weights[l] * 2f;  // Weight == Equilibrium
                                break;

                            default:
                                Debug.Log("No such type " + m_type[neighbor / 9]);
                                break;
                        }
                    }
                }
            }

            // A row of pixels at the bottom of the image
            index = (i + (m_grid_resolution_y - 1) * m_grid_resolution_x) * 9; // Converting from 2D to 1D array indexing
            if (m_type[index / 9] == CellType.TYPE_FLUID)
            {
                for (var l = 0; l < 9; l++)
                {
                    int neighbor = index + m_offset[_opposite[l]];

                    // Row y = height−1. Directions 4, 6 and 8 point in −y, so their upstream cell
                    // would be at y = height.
                    if (l == 4 || l == 6 || l == 8)
                        m_fi_next[index + l] = _weights[l];
                    else
                    {
                        // Not using OPPOSITE here (North/South)
                        switch (m_type[neighbor / 9])
                        {
                            case CellType.TYPE_FIXED_VELOCITY:
                                m_fi_next[index + l] = m_fi_current[neighbor + l];
                                break;

                            case CellType.TYPE_FLUID:
                                m_fi_next[index + l] = m_fi_current[neighbor + l];
                                break;

                            case CellType.TYPE_SOLID:
                                m_fi_next[index + l] = m_fi_current[index + _opposite[l]];
                                break;

                            case CellType.TYPE_SINK:
                                m_fi_next[index + l] = _weights[l] * 0.5f; // Weight == Equilibrium
                                break;

                            case CellType.TYPE_SOURCE:
                                m_fi_next[index + l] = _weights[l] * 2f;  // Weight == Equilibrium
                                break;

                            default:
                                Debug.Log("No such type " + m_type[neighbor / 9]);
                                break;
                        }
                    }
                }
            }
        }

        // X-Axis edges
        for (var j = 1; j < m_grid_resolution_y - 1; j++)
        {
            // A row of pixels at the left of the image
            index = (0 + j * m_grid_resolution_x) * 9; // Converting from 2D to 1D array indexing
            if (m_type[index / 9] == CellType.TYPE_FLUID)
            {
                for (var l = 0; l < 9; l++)
                {
                    int neighbor = index + m_offset[_opposite[l]];

                    // Column x = 0. Directions 1, 5 and 8 have +x components and would pull from x
                    // = −1.
                    if (l == 1 || l == 5 || l == 8)
                        m_fi_next[index + l] = _weights[l];
                    else
                    {
                        // Not using OPPOSITE here (East/West)
                        switch (m_type[neighbor / 9])
                        {
                            case CellType.TYPE_FIXED_VELOCITY:
                                m_fi_next[index + l] = m_fi_current[neighbor + l];
                                break;

                            case CellType.TYPE_FLUID:
                                m_fi_next[index + l] = m_fi_current[neighbor + l];
                                break;

                            case CellType.TYPE_SOLID:
                                m_fi_next[index + l] = m_fi_current[index + _opposite[l]];
                                break;

                            case CellType.TYPE_SINK:
                                m_fi_next[index + l] = _weights[l] * 0.5f; // Weight == Equilibrium
                                break;

                            case CellType.TYPE_SOURCE:
                                m_fi_next[index + l] = _weights[l] * 2f;  // Weight == Equilibrium
                                break;

                            default:
                                Debug.Log("No such type " + m_type[neighbor / 9]);
                                break;
                        }
                    }
                }
            }

            // A row of pixels at the right of the image
            index = (m_grid_resolution_x - 1 + j * m_grid_resolution_x) * 9; // Converting from 2D to 1D array indexing
            if (m_type[index / 9] == CellType.TYPE_FLUID)
            {
                for (var l = 0; l < 9; l++)
                {
                    int neighbor = index + m_offset[_opposite[l]];

                    // Column x = width−1. Directions 2, 6 and 7 point in −x and would pull from x
                    // = width.
                    if (l == 2 || l == 6 || l == 7)
                        m_fi_next[index + l] = _weights[l];
                    else
                    {
                        // Not using OPPOSITE here (East/West)
                        switch (m_type[neighbor / 9])
                        {
                            case CellType.TYPE_FIXED_VELOCITY:
                                m_fi_next[index + l] = m_fi_current[neighbor + l];
                                break;

                            case CellType.TYPE_FLUID:
                                m_fi_next[index + l] = m_fi_current[neighbor + l];
                                break;

                            case CellType.TYPE_SOLID:
                                m_fi_next[index + l] = m_fi_current[index + _opposite[l]];
                                break;

                            case CellType.TYPE_SINK:
                                m_fi_next[index + l] = _weights[l] * 0.5f; // Weight == Equilibrium
                                break;

                            case CellType.TYPE_SOURCE:
                                m_fi_next[index + l] = _weights[l] * 2f;  // Weight == Equilibrium
                                break;

                            default:
                                Debug.Log("No such type " + m_type[neighbor / 9]);
                                break;
                        }
                    }
                }
            }
        }

        /*  CORNERS  */

        // <0,0>
        index = (0 + 0 * m_grid_resolution_x) * 9; // Converting from 2D to 1D array indexing
        if (m_type[index / 9] == CellType.TYPE_FLUID)
        {
            for (var l = 0; l < 9; l++)
            {
                int neighbor = index + m_offset[_opposite[l]];

                // At (0,0) only directions 2, 4 and 6 pull from neighbours. All others, the rest
                // population included, are reset to their weight.
                if (l != 2 && l != 4 && l != 6)
                    m_fi_next[index + l] = _weights[l];
                else
                {
                    // Not using OPPOSITE here (East/West)
                    switch (m_type[neighbor / 9])
                    {
                        case CellType.TYPE_FIXED_VELOCITY:
                            m_fi_next[index + l] = m_fi_current[neighbor + l];
                            break;

                        case CellType.TYPE_FLUID:
                            m_fi_next[index + l] = m_fi_current[neighbor + l];
                            break;

                        case CellType.TYPE_SOLID:
                            m_fi_next[index + l] = m_fi_current[index + _opposite[l]];
                            break;

                        case CellType.TYPE_SINK:
                            m_fi_next[index + l] = _weights[l] * 0.5f; // Weight == Equilibrium
                            break;

                        case CellType.TYPE_SOURCE:
                            m_fi_next[index + l] = _weights[l] * 2f;  // Weight == Equilibrium
                            break;

                        default:
                            Debug.Log("No such type " + m_type[neighbor / 9]);
                            break;
                    }
                }
            }
        }

        // <m_grid_resolution_x-1,0>
        index = (m_grid_resolution_x - 1 + 0 * m_grid_resolution_x) * 9; // Converting from 2D to 1D array indexing
        if (m_type[index / 9] == CellType.TYPE_FLUID)
        {
            for (var l = 0; l < 9; l++)
            {
                int neighbor = index + m_offset[_opposite[l]];

                // At (width−1, 0) only directions 1, 4 and 8 have upstream cells inside the grid
                // and pull from them.
                if (l != 1 && l != 4 && l != 8)
                    m_fi_next[index + l] = _weights[l];
                else
                {
                    // Not using OPPOSITE here (East/West)
                    switch (m_type[neighbor / 9])
                    {
                        case CellType.TYPE_FIXED_VELOCITY:
                            m_fi_next[index + l] = m_fi_current[neighbor + l];
                            break;

                        case CellType.TYPE_FLUID:
                            m_fi_next[index + l] = m_fi_current[neighbor + l];
                            break;

                        case CellType.TYPE_SOLID:
                            m_fi_next[index + l] = m_fi_current[index + _opposite[l]];
                            break;

                        case CellType.TYPE_SINK:
                            m_fi_next[index + l] = _weights[l] * 0.5f; // Weight == Equilibrium
                            break;

                        case CellType.TYPE_SOURCE:
                            m_fi_next[index + l] = _weights[l] * 2f;  // Weight == Equilibrium
                            break;

                        default:
                            Debug.Log("No such type " + m_type[neighbor / 9]);
                            break;
                    }
                }
            }
        }

        // <0,m_grid_resolution_y-1>
        index = (0 + (m_grid_resolution_y - 1)* m_grid_resolution_x) * 9; // Converting from 2D to 1D array indexing
        if (m_type[index / 9] == CellType.TYPE_FLUID)
        {
            for (var l = 0; l < 9; l++)
            {
                int neighbor = index + m_offset[_opposite[l]];

                // At (0, height−1) only directions 2, 3 and 7 pull from neighbours.
                if (l != 2 && l != 3 && l != 7)
                    m_fi_next[index + l] = _weights[l];
                else
                {
                    // Not using OPPOSITE here (East/West)
                    switch (m_type[neighbor / 9])
                    {
                        case CellType.TYPE_FIXED_VELOCITY:
                            m_fi_next[index + l] = m_fi_current[neighbor + l];
                            break;

                        case CellType.TYPE_FLUID:
                            m_fi_next[index + l] = m_fi_current[neighbor + l];
                            break;

                        case CellType.TYPE_SOLID:
                            m_fi_next[index + l] = m_fi_current[index + _opposite[l]];
                            break;

                        case CellType.TYPE_SINK:
                            m_fi_next[index + l] = _weights[l] * 0.5f; // Weight == Equilibrium
                            break;

                        case CellType.TYPE_SOURCE:
                            m_fi_next[index + l] = _weights[l] * 2f;  // Weight == Equilibrium
                            break;

                        default:
                            Debug.Log("No such type " + m_type[neighbor / 9]);
                            break;
                    }
                }
            }
        }

        // <m_grid_resolution_x-1,m_grid_resolution_y-1>
        index = (m_grid_resolution_x - 1 + (m_grid_resolution_y - 1) * m_grid_resolution_x) * 9; // Converting from 2D to 1D array indexing
        if (m_type[index / 9] == CellType.TYPE_FLUID)
        {
            for (var l = 0; l < 9; l++)
            {
                int neighbor = index + m_offset[_opposite[l]];

                // At (width−1, height−1) only directions 1, 3 and 5 pull from neighbours.
                if (l != 1 && l != 3 && l != 5 )
                    m_fi_next[index + l] = _weights[l];
                else
                {
                    // Not using OPPOSITE here (East/West)
                    switch (m_type[neighbor / 9])
                    {
                        case CellType.TYPE_FIXED_VELOCITY:
                            m_fi_next[index + l] = m_fi_current[neighbor + l];
                            break;

                        case CellType.TYPE_FLUID:
                            m_fi_next[index + l] = m_fi_current[neighbor + l];
                            break;

                        case CellType.TYPE_SOLID:
                            m_fi_next[index + l] = m_fi_current[index + _opposite[l]];
                            break;

                        case CellType.TYPE_SINK:
                            m_fi_next[index + l] = _weights[l] * 0.5f; // Weight == Equilibrium
                            break;

                        case CellType.TYPE_SOURCE:
                            m_fi_next[index + l] = _weights[l] * 2f;  // Weight == Equilibrium
                            break;

                        default:
                            Debug.Log("No such type " + m_type[neighbor / 9]);
                            break;
                    }
                }
            }
        }
    }

    // The characteristic of the collision step is that the distribution functions are transformed
    // from their values in the streaming steps since it is the local relaxation of the particles'
    // toward equilibrium.
    public void collide()
    {
        int countFluid = 0;
        float density_total = 0;
        int offset; 

        // Reads populations streamed into m_fi_next and writes relaxed ones into m_fi_current, for
        // fluid cells only. It must therefore follow stream each step.
        for (var j = 0; j < m_grid_resolution_y; j++)
        {
            for (var i = 0; i < m_grid_resolution_x; i++)
            {
                offset = (i + j * m_grid_resolution_x) * 9;
                if (m_type[offset / 9] == CellType.TYPE_FLUID)
                {
                    countFluid++;

                    float density = 0f;
                    Vector2 momentum = Vector2.zero;
                    for (var k = 0; k < 9; k++)
                    {
                        var fi = m_fi_next[offset + k];
                        density += fi;
                        momentum += _velVectors[k] * fi;
                    }

                    density_total += density;

                    // Momentum is not divided by density, so this records the largest momentum
                    // magnitude, not the largest velocity.
                    m_u_max = Mathf.Max(m_u_max, momentum.magnitude);

                    // Doing Chapman-Enskog re-normalization to avoid compressibility errors

                    var tp = new float[2, 2];
                    for (var k = 0; k < 9; k++)
                    {
                        float c_dot_v = Vector2.Dot(_velVectors[k], momentum);
                        float equi = _weights[k] * (density + 3 * c_dot_v + 4.5f * (c_dot_v * c_dot_v) - 1.5f * Vector2.Dot(momentum, momentum));

                        tp[0, 0] += _velVectors[k][0] * _velVectors[k][0] * (m_fi_next[offset + k] - equi);
                        tp[0, 1] += _velVectors[k][0] * _velVectors[k][1] * (m_fi_next[offset + k] - equi);
                        tp[1, 1] += _velVectors[k][1] * _velVectors[k][1] * (m_fi_next[offset + k] - equi);
                        tp[1, 0] += _velVectors[k][1] * _velVectors[k][0] * (m_fi_next[offset + k] - equi);
                    }

                    for (var k = 0; k < 9; k++)
                    {
                        float c_dot_v = Vector2.Dot(_velVectors[k], momentum);
                        // Equilibrium w_k(ρ + 3c·u + 4.5(c·u)² − 1.5u²), with density added rather
                        // than multiplied. Relaxation moves each population a fraction
                        // m_lattice_omega toward it. With ω ≈ 1.806, f = 0.2 and equi = 0.1 become
                        // −0.806·0.2 + 1.806·0.1 ≈ 0.0195.
                        float equi = (_weights[k] * (density + 3 * c_dot_v + 4.5f * (c_dot_v * c_dot_v) - 1.5f * Vector2.Dot(momentum, momentum)));

                        // Apply collision and clamp to 1.0
                        m_fi_current[offset + k] = Mathf.Min(1, ((1 - m_lattice_omega) * m_fi_next[offset + k] + m_lattice_omega * equi));
                    }
                }
            }
        }
    }

    /// <summary>
    /// Turns every cell into fluid at rest with density 1 in both buffers. m_u_max is left as it
    /// is.
    /// </summary>
    public void clearObstacles()
    {
        for (var i = 0; i < m_grid_resolution_x; i++)
        {
            for (var j = 0; j < m_grid_resolution_y; j++)
            {
                CellType type = CellType.TYPE_FLUID;
                int offset = i + j * m_grid_resolution_x;
                m_type[offset] = type;
                for (var k = 0; k < 9; k++)
                {
                    // Filling m_fi_next as well keeps non-fluid cells, which stream never writes,
                    // at a defined value there.
                    m_fi_current[offset * 9 + k] = _weights[k];
                    m_fi_next[offset * 9 + k] = _weights[k];
                }
            }
        }
    }

    /// <summary>
    /// Worked example: domain 1 m, width 100 → m_delta_x 0.01. m_delta_t = sqrt(0.0001·0.01/9.81) ≈
    /// 3.19e-4 s. For viscosity 0.00559881296373: lattice viscosity ≈ 0.0179, ω ≈ 1/0.5536 ≈ 1.806.
    /// For 0.000001845: ω ≈ 1.99999.
    /// </summary>
    private void computeDerivedParameters()
    {
        m_delta_x = m_domain_size / m_grid_resolution_x;
        // Only height is not used here: cell size comes from domain_size over width alone.
        m_delta_t = Mathf.Sqrt(LatticeBoltzmann.m_gravity_compressibility * m_delta_x / m_gravity.magnitude);
        m_lattice_viscosity = m_kinematic_viscosity * m_delta_t / (m_delta_x * m_delta_x);
        // As lattice viscosity approaches 0, ω approaches 2. Larger viscosities push ω toward 0.
        m_lattice_omega = 1 / (3 * m_lattice_viscosity + 0.5f);
    }
}
