/*
 * Both savers build fresh dictionaries on every call, so a save replaces the previous one instead
 * of merging, and they read LearningManagerRefs as it stands at that moment.
 */
using System.Collections.Generic;
using ZentaRa.Model;

// The half of LearnSectionState that saves the high-card points and the hands' visibility.
public partial class LearnSectionState
{
    void SaveHp() {
        savedHp = new Dictionary<Position, int>();
        savedHpVisibility = new Dictionary<Position, bool>();
        // With no hp manager or no points, both hp dictionaries stay empty rather than null.
        if (LearningManagerRefs.hpManager != null && LearningManagerRefs.hpManager.playersHp != null) {
            savedHp = CopyHp(LearningManagerRefs.hpManager.playersHp);
            foreach (KeyValuePair<Position, int> item in savedHp) {
                // Visibility is whether each position's hp holder is active, and only positions
                // with saved points get an entry.
                savedHpVisibility.Add(item.Key, LearningManagerRefs.hpManager.SelectHpHolder(item.Key).activeSelf);
            }
        }
    }

    void SavePlayersVisibility() {
        savedPlayersVisibility = new Dictionary<Position, bool>();
        // With no players the visibility dictionary stays empty.
        if (LearningManagerRefs.learningManager.Players != null) {
            foreach (KeyValuePair<Position, LearnPlayer> item in LearningManagerRefs.learningManager.Players) {
                savedPlayersVisibility.Add(item.Key, item.Value.isVisible);
            }
        }
    }
}
