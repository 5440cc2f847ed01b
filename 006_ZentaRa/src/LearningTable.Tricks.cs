using System.Collections.Generic;
using ZentaRa.Model;

// The half of LearningTable that reads where the played cards go.
public partial class LearningTable
{
    /// <summary>
    /// trickPositionsReferences is in seat order, like the position labels: entry i is where
    /// (Position)i plays its card.
    /// </summary>
    private void InitTrickPositions()
    {
        trickPositions = new Dictionary<Position, UnityEngine.Vector3>();

        for (int i = 0; i < trickPositionsReferences.Length; i++)
        {
            trickPositions.Add((Position)i, trickPositionsReferences[i].transform.position);
        }
    }
}
