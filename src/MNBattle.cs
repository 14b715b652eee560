using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The battle: each team's living units, the units turned into pigs, and the end of the battle.
/// </summary>
public class MNBattle : MonoBehaviour
{
    public static MNBattle instance;

    public List<CharCharacter> _myList = new List<CharCharacter>();
    public List<CharCharacter> _enemyList = new List<CharCharacter>();
    public List<CharCharacter> _pigList = new List<CharCharacter>();

    public bool _isGameEnd;
    public eTeamType _winTeam = eTeamType.None;

    private void Awake()
    {
        instance = this;
    }

    public List<CharCharacter> GetUnitList(eTeamType teamType)
    {
        if (teamType == eTeamType.My)
            return _myList;
        if (teamType == eTeamType.Enemy)
            return _enemyList;
        return null;
    }

    /// <summary>
    /// The first end counts; units stop acting from then on.
    /// </summary>
    public void GameEnd(eTeamType winTeam)
    {
        if (_isGameEnd)
            return;

        _isGameEnd = true;
        _winTeam = winTeam;
        Debug.Log("Battle over: " + winTeam + " wins");
    }
}
