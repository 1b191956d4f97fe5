/// <summary>
/// Looks up music entries by id in a table loaded from a fixed resource path; a missing id yields a
/// new row with id 0 and a null name.
/// </summary>
public class MusicMasterTable : MasterTableBase<MusicMaster> {
    private static readonly string FilePath = "Master/MusicMaster";

    public void Load() {
        this.Load(FilePath);
    }

    public MusicMaster getData(int id) {
        foreach (MusicMaster master in All) {
            if (master.id == id) {
                return master;
            }
        }
        return new MusicMaster();
    }
}

public class MusicMaster : MasterBase {
    public int id {
        get;
        private set;
    }

    public string name {
        get;
        private set;
    }
}
