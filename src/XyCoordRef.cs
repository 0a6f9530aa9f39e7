/*
 * A place on a map's grid: column m_X and row m_Y (see DungeonMapData.GetNodeXyByIndex).
 */
public class XyCoordRef
{
    public int m_X;
    public int m_Y;

    public XyCoordRef(int x, int y)
    {
        m_X = x;
        m_Y = y;
    }
}
