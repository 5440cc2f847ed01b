/*
 * Reads the chosen lesson's text file line by line and dispatches on each line's first word.
 * Header words fill lessonDefinition, the title and LessonMode, and summary and conclusion lines
 * are collected. Task words append a LearnTask to the last section opened, and LoadQuiz turns a
 * quiz line into a question with its options. Once every line is read, the sections become
 * lessonDefinition.Tasks and the conclusions go to conclusionManager. The coroutine never yields,
 * so all of this runs on its first step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using ZentaRa.Bidding.ExtendedModel;
using ZentaRa.Model;
using ZentaRa.Utilities;

// The half of LearningLogic that reads the lesson from its downloaded bundle.
public partial class LearningLogic
{
    /// <summary>
    /// The bundle of the lesson chosen (DataStorage.gameDataSession.LessonBundleId, one bundle per
    /// language) is a text file under AssetBundleLoadManager.RootLocalURL: one line a header or a
    /// task, its first word saying which; "section" opens the next section; blank lines and lines
    /// starting with "#" are skipped. The README's "Lesson files" lists the words.
    /// </summary>
    private IEnumerator LoadLesson()
    {
        List<List<LearnTask>> sections = new List<List<LearnTask>>();
        List<string> conclusions = new List<string>();
        string summary = null;

        foreach (string line in File.ReadAllLines(AssetBundleLoadManager.RootLocalURL + DataStorage.gameDataSession.LessonBundleId))
        {
            // Only a "#" in the first column marks a comment; an indented "#" line reaches the
            // switch and throws as unknown.
            if (line.Trim() == "" || line.StartsWith("#"))
                continue;

            // At most two parts, so "text Play low" keeps "Play low" whole; args splits rest again
            // for the multi-word contract line.
            string[] words = line.Trim().Split(new[] { ' ' }, 2);
            string rest = words.Length > 1 ? words[1] : "";
            string[] args = rest.Split(' ');
            switch (words[0])
            {
                case "title": InitLessonTitle(rest); break;
                case "mode": LessonMode = (LessonMode)Enum.Parse(typeof(LessonMode), rest); break;
                case "dealer": lessonDefinition.Dealer = Utils.stringToPosition(rest); break;
                case "vulnerability": lessonDefinition.Vulnerability = (Vulnerability)Enum.Parse(typeof(Vulnerability), rest); break;
                case "pbn": lessonDefinition.Pbn = rest; break;
                case "summary": summary = rest; break;
                case "conclusion": conclusions.Add(rest); break;
                case "section": sections.Add(new List<LearnTask>()); break;
                // Task lines need a "section" line before them, or Last() throws on the empty
                // list.
                case "text": sections.Last().Add(new LearnText(rest)); break;
                // The invariant culture reads "0.5" the same whatever the device's locale.
                case "wait": sections.Last().Add(new LearnWait(float.Parse(rest, CultureInfo.InvariantCulture))); break;
                case "show": sections.Last().Add(new LearnShowPlayer(Utils.stringToPosition(rest), true)); break;
                case "bid": sections.Last().Add(new LearnBidcard(new BidCard(rest))); break;
                case "contract": sections.Last().Add(new LearnPlaceContract(new Contract(args[0]), Utils.stringToPosition(args[1]))); break;
                case "card": sections.Last().Add(new LearnPlaycard(Utils.PBNCard(rest))); break;
                case "endtrick": sections.Last().Add(new LearnEndTrick()); break;
                case "quiz": sections.Last().Add(LoadQuiz(rest)); break;
                // A single unknown word aborts the whole load.
                default: throw new Exception("Unknown line in lesson " + DataStorage.gameDataSession.LessonBundleId + ": " + line);
            }
        }

        lessonDefinition.Id = DataStorage.gameDataSession.LessonId;
        // Becomes the jagged array that LearnStateMachine indexes as [section][task].
        lessonDefinition.Tasks = sections.Select(x => x.ToArray()).ToArray();
        // A fresh list, so no section snapshot from a previous lesson can be restored.
        lessonDefinition.SavedStates = new List<LearnSectionState>();
        totalSections = sections.Count;
        LearningManagerRefs.conclusionManager.SetLessonConclusion(conclusions.ToArray(), summary);
        yield break;
    }

    /// <summary>
    /// "Mode question|+right option|-wrong option|...": the options are bids, cards, numbers or
    /// texts as the mode asks.
    /// </summary>
    private static LearnQuiz LoadQuiz(string _text)
    {
        string[] words = _text.Split(new[] { ' ' }, 2);
        LearnQuizMode mode = (LearnQuizMode)Enum.Parse(typeof(LearnQuizMode), words[0]);
        // For "Number How many?|+3|-4", parts[0] is "How many?" and the options are "+3" and "-4".
        string[] parts = words[1].Split('|');
        IEnumerable<string> options = parts.Skip(1);
        // Each option's leading sign only marks it right or wrong; Substring(1) drops it before
        // the value is parsed.
        Func<string, bool> right = x => x[0] == '+';

        switch (mode)
        {
            case LearnQuizMode.MiniBidding:
            case LearnQuizMode.Bidding:
                return new LearnQuiz(mode, parts[0], options.ToDictionary(x => new BidCard(x.Substring(1)), right));
            case LearnQuizMode.Cardplay:
                return new LearnQuiz(mode, parts[0], options.ToDictionary(x => Utils.PBNCard(x.Substring(1)), right));
            case LearnQuizMode.Number:
                // Two options with the same value make ToDictionary throw.
                return new LearnQuiz(mode, parts[0], options.ToDictionary(x => int.Parse(x.Substring(1)), right));
            default:
                return new LearnQuiz(mode, parts[0], options.ToDictionary(x => x.Substring(1), right));
        }
    }
}
