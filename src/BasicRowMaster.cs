/*
 * Master table of typed entries (name, image, description, options, button action, URL) loaded
 * from a fixed resource path through the base class, with lookups that scan its All collection in
 * order.
 */
using System.Collections.Generic;

public class BasicRowMasterTable : MasterTableBase<BasicRowMaster> {
    private static readonly string FilePath = "Master/BasicRowMaster";

    public void Load() {
        this.Load(FilePath);
    }

    /// <summary>
    /// Needs both id and type to match and returns the first match; when nothing matches it returns
    /// a new row with defaults (0 or null) rather than null.
    /// </summary>
    public BasicRowMaster getData(int id, string type) {
        foreach (BasicRowMaster master in All) {
            if (master.id == id && master.type == type) {
                return master;
            }
        }
        return new BasicRowMaster();
    }

    public List<BasicRowMaster> getList(string type = null) {
        List<BasicRowMaster> results = new List<BasicRowMaster>();

        // Null means no filter and returns All itself, so rows with a null type cannot be picked
        // out.
        if (type == null) {
            results = this.All;
        } else {
            foreach (BasicRowMaster master in All) {
                if( master.type == type) {
                    results.Add(master);
                }
            }
        }
        return results;
    }

}

public class BasicRowMaster : MasterBase {
    public int id {
        get;
        set;
    }

    public string type {
        get;
        set;
    }

    public string name {
        get;
        set;
    }
    public string img {
        get;
        set;
    }

    public string description {
        get;
        set;
    }

    public string option01 {
        get;
        set;
    }

    public string option02 {
        get;
        set;
    }

    public string button_action {
        get;
        set;
    }

    public string url {
        get;
        set;
    }
}
