/*
 * Builds headline-and-description news items for the matches of one tournament group and shows
 * them on UIMatchReport cards. Start loads tab-separated templates from a text asset into four
 * pools and picks the group with SetupContents. It then either fills a scrolling grid of child
 * cards and scrolls it to the current match, or fills a fixed set of cards as a ticker that
 * IncrementIndex steps. Finals and semi-finals use fixed templates; other matches use random pool
 * entries. Placeholder symbols in either are replaced by team and player names from the match.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIMatchNewsTicker : MonoBehaviour
{
    /// <summary>
    /// Cards to fill. When this is empty at Start and a scroll parent is set, it is rebuilt from
    /// the parent's children.
    /// </summary>
    public List<UIMatchReport> matchups;
    public Transform matchupsParentScroll;
    /// <summary>
    /// One entry per match of the selected group, in the group's match order; every SetupContents
    /// call clears and rebuilds it.
    /// </summary>
    private List<MatchNews> matchNews;
    public TextAsset newsArticles;

    /// <summary>
    /// Template pools filled by LoadDataFromFile from rows keyed HYPE UP, MATCH REPORT HEADLINE,
    /// MATCH REPORT DESC and MATCH TIED.
    /// </summary>
    List<string> hype = new List<string>();
    List<string> reportHeadline = new List<string>();
    List<string> reportDesc = new List<string>();
    List<string> matchTied = new List<string>();

    Match debugMatch;

    [System.Serializable]
    public class MatchNews
    {
        public Match match;
        /// <summary>
        /// Two entries, as SetArticle returns them: index 0 is the headline and index 1 the
        /// description.
        /// </summary>
        public List<string> article;

        public MatchNews(Match m, List<string> a)
        {
            match = m;
            article = a;
        }
    }

    /// <summary>
    /// First match shown. In scroll mode it is also the number of grid rows the content is offset
    /// by.
    /// </summary>
    private int currentIndex;
    /// <summary>
    /// Anchored y of the scroll content recorded before any offset, so every offset is measured
    /// from it.
    /// </summary>
    private float startingY;
    // Start is called before the first frame update
    public void Start()
    {
        matchNews = new List<MatchNews>();
        LoadDataFromFile();

        // Scroll mode runs when a scroll parent exists and no cards were assigned; otherwise
        // ticker mode uses the assigned cards.
        if(matchupsParentScroll != null && matchups.Count == 0)
        {
            startingY = matchupsParentScroll.GetComponent<RectTransform>().anchoredPosition.y;

            SetupContents();
            matchups = new List<UIMatchReport>();
            foreach (UIMatchReport m in matchupsParentScroll.GetComponentsInChildren<UIMatchReport>())
            {
                matchups.Add(m);
            }

            for (int i = 0; i < matchNews.Count; i++)
            {
                if(matchNews[i].match == TournamentData.saveData.GetCurrentMatch())
                {
                    // Starts one row above the current match, so the previous match stays visible
                    // above it. If the current match isn't found, currentIndex keeps its earlier
                    // value, which is 0 on a fresh object.
                    currentIndex = i - 1;
                    break;
                }
            }

            DisplayListAllScroll();
        }
        else
        {
            SetupContents();
            // Shows from the existing index first, then again from one before the current match if
            // it is found. The value i - 1 can be -1, and DisplayList passes it through
            // MenuSelect.Mod.
            DisplayList(currentIndex);

            for (int i = 0; i < matchNews.Count; i++)
            {
                if (matchNews[i].match == TournamentData.saveData.GetCurrentMatch())
                {
                    currentIndex = i - 1;
                    DisplayList(i - 1);
                    break;
                }
            }
        }
    }

    void LoadDataFromFile()
    {
        string fileData = newsArticles.text;
        // Rows are split on newline and cells on tab. The first cell names the pool, and rows with
        // any other key are ignored.
        string[] fileDataLines = fileData.Split("\n"[0]);
        foreach (string line in fileDataLines)
        {
            string[] fileDataAttribs = line.Split("\t"[0]);
            if (fileDataAttribs[0] == "HYPE UP")
            {
                // Reads cells from the second up to, but not including, the last; empty cells are
                // skipped, so blank columns add nothing.
                for (int i = 1; i < fileDataAttribs.Length - 1; i++)
                {
                    if (fileDataAttribs[i].Length > 0)
                    {
                        hype.Add(fileDataAttribs[i]);
                    }
                }
            }
            else if (fileDataAttribs[0] == "MATCH REPORT HEADLINE")
            {
                for (int i = 1; i < fileDataAttribs.Length - 1; i++)
                {
                    if (fileDataAttribs[i].Length > 0)
                    {
                        reportHeadline.Add(fileDataAttribs[i]);
                    }
                }
            }
            else if (fileDataAttribs[0] == "MATCH REPORT DESC")
            {
                for (int i = 1; i < fileDataAttribs.Length - 1; i++)
                {
                    if (fileDataAttribs[i].Length > 0)
                    {
                        reportDesc.Add(fileDataAttribs[i]);
                    }
                }
            }
            else if (fileDataAttribs[0] == "MATCH TIED")
            {
                for (int i = 1; i < fileDataAttribs.Length - 1; i++)
                {
                    if (fileDataAttribs[i].Length > 0)
                    {
                        matchTied.Add(fileDataAttribs[i]);
                    }
                }
            }
        }
    }

    public void SetupContents(int groupIndex = -1, int matchIndex = 0)
    {
        matchNews.Clear();

        // A value of -1 means pick the group automatically: scan from the last group down to the
        // first that contains the player's team by ID. Example: with groups 0 to 2 and the team
        // only in group 1, group 2 is skipped and the scan stops at 1. Group 0 is never checked,
        // and it is the result when no later group matches.
        if(groupIndex == -1)
        {
            groupIndex = TournamentData.saveData.tournament.groups.Count - 1;

            while (groupIndex > 0)
            {
                if (TournamentData.saveData.tournament.groups[groupIndex].teams.Find(r => r.team.ID == TournamentData.saveData.GetMyTeam().team.ID) == null)
                {
                    groupIndex--;
                }
                else
                {
                    break;
                }
            }
        }

        for (int i = 0; i < TournamentData.saveData.tournament.groups[groupIndex].matches.Count; i++)
        {
            Match m = TournamentData.saveData.tournament.groups[groupIndex].matches[i];
            // Display numbers start at 1. The group's match count tells SetArticle whether this is
            // a final (1) or a semi-final round (2).
            List<string> article = SetArticle(m, i + 1, TournamentData.saveData.tournament.groups[groupIndex].matches.Count);

            matchNews.Add(new MatchNews(m, article));
        }

        // A matchIndex of 0 leaves currentIndex as it was, so 0 cannot be set through this
        // parameter.
        if(matchIndex != 0)
        {
            currentIndex = matchIndex;
        }
    }

    public void DisplayList(int index)
    {
        // Card k shows the item at index + k, passed through MenuSelect.Mod with the item count,
        // so the cards can run past the end of the list.
        for (int i = index; i < index + matchups.Count; i++)
        {
            matchups[i - index].Set(matchNews[MenuSelect.Mod(i,matchNews.Count)]);
        }
    }

    public void DisplayListAllScroll()
    {
        for (int i = 0; i < matchups.Count; i++)
        {
            // Cards beyond the number of matches show the TBA placeholder.
            if(matchNews.Count <= i)
            {
                matchups[i].Set(true);
            }
            else
            {
                matchups[i].Set(matchNews[i]);
            }
        }

        // Offsets the content by currentIndex grid rows. Example: cell height 100, spacing 10 and
        // currentIndex 2 move it to startingY + 220.
        matchupsParentScroll.GetComponent<RectTransform>().anchoredPosition = new Vector2(matchupsParentScroll.GetComponent<RectTransform>().anchoredPosition.x, startingY + currentIndex * (matchupsParentScroll.GetComponent<GridLayoutGroup>().cellSize.y + matchupsParentScroll.GetComponent<GridLayoutGroup>().spacing.y));
    }


    public void IncrementIndex(int val)
    {
        // Steps by val, where a negative value goes back, and passes the sum through
        // MenuSelect.Mod with the item count before redrawing.
        currentIndex += val;

        currentIndex = MenuSelect.Mod(currentIndex, matchNews.Count);

        DisplayList(currentIndex);
    }

    public List<string> SetArticle(Match match, int matchDisplayIndex, int groupSize = -1)
    {
        string headline;
        string description = string.Empty;

        // groupSize selects the wording: 1 for the final, 2 for the semi-finals, and anything
        // else, including the default -1, for group matches.
        if (groupSize == 1) //Gold final
        {
            if (match.isMatchComplete)
            {
                headline = ConvertTextToNewsStory("# ARE THE CHAMPIONS!", match);
                description = ConvertTextToNewsStory("# have won the tournament after beating $. Player-of-Match * and the team will party into the night after a fantastic campaign.", match);
            }
            else
            {
                if (!match.isMatchStarted)
                {
                    headline = ConvertTextToNewsStory("FINAL: # v $", match);
                    description = ConvertTextToNewsStory("Tonight's mouth-watering final pits two of the best in a straight fight for top honours. Will # complete a fairytale win?", match);
                }
                else
                {
                    headline = ConvertTextToNewsStory("LIVE: # v $", match);
                    // Runs still needed are the target minus the chasing side's current total.
                    // Example: a target of 150 with 120 scored gives "need 30".
                    description = match.chasing.team.name + " need " + (match.chaseTarget - match.chasingStats.CalculateTotalScore()) + " to win against " + match.defending.team.name;
                }
            }
        }
        else if (groupSize == 2) //Semi FINALS
        {
            if (match.isMatchComplete)
            {
                headline = ConvertTextToNewsStory("# through to final after * heroics" , match);
                description = ConvertTextToNewsStory("# will face their toughest challenge yet as they await the tournament final. * said the team is 'prepared for anything'.", match);
            }
            else
            {
                if (!match.isMatchStarted)
                {
                    headline = ConvertTextToNewsStory("SEMI-FINAL " + matchDisplayIndex + ": # v $", match);
                    description = ConvertTextToNewsStory("Tonight's titanic clash pits two of the best in the final elimination. Will # hold their nerve to go through?", match);
                }
                else
                {
                    headline = ConvertTextToNewsStory("LIVE SEMI-FINAL: # v $", match);
                    description = match.chasing.team.name + " need " + (match.chaseTarget - match.chasingStats.CalculateTotalScore()) + " to win against " + match.defending.team.name;
                }
            }
        }
        else
        {
            if (match.isMatchComplete)
            {
                // The group stage draws its wording at random from the loaded pools, so each
                // SetupContents call can produce different text.
                if (match.outcome == Match.MatchOutcome.Tie)
                {
                    headline = "MATCH TIED!";
                    description = "Match " + matchDisplayIndex + ": " + RandomStory(matchTied, match);
                    
                }
                else
                {
                    headline = RandomStory(reportHeadline, match);
                    description = "Match " + matchDisplayIndex + ": " + RandomStory(reportDesc, match);
                }
            }
            else
            {
                if (!match.isMatchStarted)
                {
                    headline = RandomStory(hype, match);
                    description = "Match " + matchDisplayIndex + " preview: " + match.chasing.team.name + " vs " + match.defending.team.name;
                }
                else
                {
                    headline = "Match " + matchDisplayIndex + " in progress";
                    description = match.chasing.team.name + " need " + (match.chaseTarget - match.chasingStats.CalculateTotalScore()) + " to win against " + match.defending.team.name;
                }
            }
        }

        return new List<string>() { headline, description };
    }



    string RandomStory(List<string> list, Match match)
    {
        // The list must not be empty, because the integer Random.Range(0, 0) returns 0 and list[0]
        // would then be read.
        string story = list[Random.Range(0, list.Count)];

        debugMatch = match;

        story = ConvertTextToNewsStory(story, match);

        return story;
    }

    /// <summary>
    /// Placeholders: # is the winner once the match is complete, else the chasing side. $ is the
    /// loser, else the defending side. ^ is a random number from 5 to 19, since the integer
    /// Random.Range excludes its upper bound.
    /// </summary>
    public static string ConvertTextToNewsStory(string text, Match match)
    {
        string story = text;

        story = story.Replace("#", match.isMatchComplete ? match.GetWinner().team.name : match.chasing.team.name);
        story = story.Replace("$", match.isMatchComplete ? match.GetLoser().team.name : match.defending.team.name);
        story = story.Replace("^", Random.Range(5, 20).ToString());

        // * becomes the player of the match once complete, else a random defending cricketer. @ is
        // replaced only for completed matches and otherwise stays in the text.
        if (match.isMatchComplete)
        {
            story = story.Replace("*", match.GetManOfMatch().lastName);
            story = story.Replace("@", match.GetManOfMatchPerformance());
        }
        else
        {
            story = story.Replace("*", match.defending.team.cricketers[Random.Range(0,match.defending.team.cricketers.Count)].lastName);
        }

        // Double quotes are stripped last, so quotes from the templates or from inserted names
        // never reach the UI.
        story = story.Replace("\"", string.Empty);
        return story;
    }
}
