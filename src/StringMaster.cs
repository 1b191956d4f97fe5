/// <summary>
/// Strings table loaded from a fixed resource path, with one column per language (ja, en, de, kr,
/// zh_Hans, zh_Hant). get scans All for the first row with the key; an unknown key yields a new row
/// whose key and every language column are null.
/// </summary>
public class StringMasterTable : MasterTableBase<StringMaster> {
    private static readonly string FilePath = "Master/StringMaster";

    public void Load() {
        this.Load(FilePath);
    }

    public StringMaster get(string key) {
        foreach (StringMaster master in All) {
            if (master.key == key) {
                return master;
            }
        }
        return new StringMaster();
    }
}

public class StringMaster : MasterBase {
    public string key {
        get;
        private set;
    }

    public string ja {
        get;
        private set;
    }

    public string en {
        get;
        private set;
    }

    public string de {
        get;
        private set;
    }

    public string kr {
        get;
        private set;
    }

    public string zh_Hans {
        get;
        private set;
    }

    public string zh_Hant {
        get;
        private set;
    }

}
