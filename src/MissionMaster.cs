/*
 * Master table of missions, each with an id, lock and unlock ids, a word, a key and a value,
 * loaded from a fixed resource path through the base class and searched by scanning All in order.
 */
using System.Collections.Generic;

public class MissionMasterTable : MasterTableBase<MissionMaster> {
    private static readonly string FilePath = "Master/MissionMaster";

    public void Load() {
        this.Load(FilePath);
    }

    /// <summary>
    /// Returns the first row with this id, or a new row with every field at 0 or null when none
    /// matches.
    /// </summary>
    public MissionMaster getData(int id) {
        foreach (MissionMaster master in All) {
            if (master.id == id) {
                return master;
            }
        }
        return new MissionMaster();
    }

    /// <summary>
    /// Builds a new list, so adding or removing items in it leaves the table's own collection
    /// unchanged.
    /// </summary>
    public List<MissionMaster> getList() {
        List<MissionMaster> results = new List<MissionMaster>();

        foreach (MissionMaster master in All) {
            results.Add(master);
        }
        return results;
    }

    public List<MissionMaster> getKeyList(string key) {
        List<MissionMaster> results = new List<MissionMaster>();

        foreach (MissionMaster master in All) {
            if (master.key == key) {
                results.Add(master);
            }
        }
        return results;
    }

}

public class MissionMaster : MasterBase {
    public int id {
        get;
        private set;
    }

    public int is_default {
        get;
        private set;
    }

    public int lock_id {
        get;
        private set;
    }

    public int unlock_id {
        get;
        private set;
    }

    public string word {
        get;
        private set;
    }

    public string key {
        get;
        private set;
    }

    public int value {
        get;
        private set;
    }
}
