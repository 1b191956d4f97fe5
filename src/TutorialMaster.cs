/// <summary>
/// Tutorial table loaded from a fixed resource path, each row with an id, level, type, col and row;
/// getData returns the first row with the id, or a new row of zeros and a null type if none
/// matches.
/// </summary>
public class TutorialMasterTable : MasterTableBase<TutorialMaster> {
    private static readonly string FilePath = "Master/TutorialMaster";

    public void Load() {
        this.Load(FilePath);
    }

    public TutorialMaster getData(int id) {
        foreach (TutorialMaster master in All) {
            if (master.id == id) {
                return master;
            }
        }
        return new TutorialMaster();
    }
}

public class TutorialMaster : MasterBase {
    public int id {
        get;
        private set;
    }

    public int level {
        get;
        private set;
    }

    public string type {
        get;
        private set;
    }

    public int col {
        get;
        private set;
    }

    public int row {
        get;
        private set;
    }
}
