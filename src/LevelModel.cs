/// <summary>
/// Stores a level's star count and time; the default constructor sets the star count to -1.
/// </summary>
public class LevelModel {

    public LevelModel()
    {
        lvStar = -1;
        lvTime = 0;
    }
    public LevelModel(int star,int time)
    {
        lvStar = star;
        lvTime = time;
    }

    public int lvStar { get; set; }
    public int lvTime { get; set; }
}
