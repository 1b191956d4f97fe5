/*
 * Master table of panels keyed by level, type and rarity, each carrying an image and a value; it
 * loads from a fixed resource path and every query scans All in order. Single lookups return the
 * first match or a default row, and list queries build new lists.
 */
using System.Collections.Generic;

public class PanelMasterTable : MasterTableBase<PanelMaster> {
    private static readonly string FilePath = "Master/PanelMaster";

    public void Load() {
        this.Load(FilePath);
    }

    /// <summary>
    /// All three must match; with no match the returned row has a null type and zero level, value
    /// and rarity.
    /// </summary>
    public PanelMaster getData(int level, string type, int rarity) {
        foreach (PanelMaster master in All) {
            if (master.level == level && master.type == type && master.rarity == rarity) {
                return master;
            }
        }
        return new PanelMaster();
    }

    /// <summary>
    /// Unlike getData, rarity is ignored, so every rarity for this level and type is included.
    /// </summary>
    public List<PanelMaster> getList(int level, string type) {
        List<PanelMaster> results = new List<PanelMaster>();

        foreach (PanelMaster master in All) {
            if (master.level == level && master.type == type) {
                results.Add(master);
            }
        }
        return results;
    }

    public List<PanelMaster> getRedList() {
        List<PanelMaster> results = new List<PanelMaster>();

        foreach (PanelMaster master in All) {
            if (master.type == "red") {
                results.Add(master);
            }
        }
        return results;
    }

    public List<PanelMaster> getRareList() {
        List<PanelMaster> results = new List<PanelMaster>();

        foreach (PanelMaster master in All) {
            // A subset of getRedList: red panels with rarity 0 are left out.
            if (master.type == "red" && master.rarity > 0) {
                results.Add(master);
            }
        }
        return results;
    }

    public List<PanelMaster> getAllList() {
        List<PanelMaster> results = new List<PanelMaster>();

        foreach (PanelMaster master in All) {
            results.Add(master);
        }
        return results;
    }

}

public class PanelMaster : MasterBase {
    public string type {
        get;
        private set;
    }

    public int level {
        get;
        private set;
    }

    public string img {
        get;
        set;
    }

    public int value {
        get;
        private set;
    }

    public int rarity {
        get;
        private set;
    }
}
