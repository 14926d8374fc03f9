/*
 * Serializable record of a name, a friends string and an array of usrCtoReg. Clone goes through
 * the array constructor, so the copy gets its own usrCtoReg objects instead of sharing them.
 */
using UnityEngine;

[System.Serializable]
public class CfgUsersCtos {
    public string uName;
    public string uFriends;
    public usrCtoReg[] uCtos;

    public CfgUsersCtos() {
        uName = string.Empty;
        uFriends = string.Empty;
        uCtos = new usrCtoReg[0];
    }
    public CfgUsersCtos(string uName, string uFriends, usrCtoReg[] uCtos) {
        this.uName = uName;
        this.uFriends = uFriends;
        // A null array becomes an empty one, so uCtos is not null after either constructor. Every
        // element of a non-null array must be non-null, since each one is cloned.
        if (uCtos == null) {
            this.uCtos = new usrCtoReg[0];
        } else {
            this.uCtos = new usrCtoReg[uCtos.Length];
            for (int i = 0; i < uCtos.Length; i++) {
                this.uCtos[i] = uCtos[i].Clone();
            }
        }
    }
    public CfgUsersCtos Clone() {
        return new CfgUsersCtos(uName, uFriends, uCtos);
    }
}
