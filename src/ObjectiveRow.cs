using System;

/// <summary>
/// One row of the objective screen layout: the objectives shown in that row, left to right.
/// </summary>
[Serializable]
public class ObjectiveRow
{
    public int[] objectiveIDs = new int[0];
}
