/// <summary>
/// Maps a count to a level: the table loads from a fixed resource path, and getLevel returns the
/// first row with that count or a new row with level 0.
/// </summary>
public class LevelMasterTable : MasterTableBase<LevelMaster> {
    private static readonly string FilePath = "Master/LevelMaster";

    public void Load() {
        this.Load(FilePath);
    }

    public LevelMaster getLevel(int count) {
        foreach (LevelMaster master in All) {
            if (master.count == count) {
                return master;
            }
        }
        return new LevelMaster();
    }
}

public class LevelMaster : MasterBase {
    public int count {
        get;
        private set;
    }

    public int level {
        get;
        private set;
    }
}
