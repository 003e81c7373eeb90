using System.Collections.Generic;

/// <summary>
/// Saved progress of one game mode (a player type in a world), given by UserData.GetModInfo.
/// </summary>
public class ModInfo {
    public List<int> finishedLevels;        // Indexes of the finished levels of the mode

    public ModInfo(List<int> _finishedLevels) {
        finishedLevels = _finishedLevels;
    }
}
