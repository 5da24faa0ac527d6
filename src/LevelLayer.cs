using System.Collections.Generic;

/// <summary>
/// One layer of a level from the analytics CSV, with every formation recorded for it.
/// </summary>
public class LevelLayer
{
    public int level;
    public int layer;
    // A field, not a property: GAParser sorts it in place by ref.
    public List<SubFormation> subFormations;

    public LevelLayer(int level, int layer, SubFormation subFormation)
    {
        this.level = level;
        this.layer = layer;
        subFormations = new List<SubFormation>();
        subFormations.Add(subFormation);
    }

    public void AddFormation(SubFormation subFormation)
    {
        subFormations.Add(subFormation);
    }
}
