/*
 * Fills the post-game results panel. It shows the chosen player's name, rank and stat bars, the
 * cash and coin rewards with per-stat increase indicators, the final score, a win or lose line,
 * and a grid of stat rows. The two SetupStats overloads run the same steps: one reads everything
 * from a Minigame and the other takes the values as arguments. Without a player, the stat panel is
 * dimmed and its name, rank and bars are hidden. With a player, the panel's widgets are restored
 * to full alpha and reactivated.
 */
using UnityEngine;

public class MinigameEndUI : UI_Element
{
	/// <summary>
	/// Type key this element reports: MINIGAME_END.
	/// </summary>
	public override UI_Element.UI_ElementTypes UI_ElementType
	{
		get{ return UI_Element.UI_ElementTypes.MINIGAME_END;}
	}

    public UILabel finalScoreLabel;
    public UILabel coinsLabel;
    public UILabel cashLabel;

    public UILabel playerNameLabel;
    public UILabel playerRankLabel;

    public UILabel resultLabel;

    /// <summary>
    /// The bars are matched by position to the reward fields: 0 shooting, 1 blocking, 2 ball
    /// handling, 3 rebounding. When a player is given, the array needs at least four entries.
    /// </summary>
    public PlayerStatBar[] statBars;

    /// <summary>
    /// Gets one NameValuePair row per minigame stat.
    /// </summary>
    public GridInstantiater grid;

    public GameObject playerStatPanel;

	// Use this for initialization
	void Start () 
    {

	}
	
	// Update is called once per frame
	void Update () 
    {
	
	}

    public void SetupStats(Minigame game, FSPlayer player)
    {
        if (player != null)
        {
            // The true argument includes inactive children, so widgets hidden by an earlier
            // player-less setup are found again and reactivated.
            var childWidgets = playerStatPanel.GetComponentsInChildren<UIWidget>(true);
            foreach (var widget in childWidgets)
            {
                var col = widget.color;
                col.a = 1;
                widget.color = col;

                widget.gameObject.active = true;

            }

            playerNameLabel.text = player.GetName();

            // Levels 0 to 3 each map to a rank name. Any other value leaves the label's previous
            // text.
            switch (player.teamLevel)
            {
                // Street
                case 0:
                    playerRankLabel.text = "STREET";
                    break;
                // HS
                case 1:
                    playerRankLabel.text = "HIGH SCHOOL";
                    break;
                // college
                case 2:
                    playerRankLabel.text = "COLLEGE";
                    break;
                // pro
                case 3:
                    playerRankLabel.text = "PROFESSIONAL";
                    break;
            }

            for (int i = 0; i < statBars.Length; i++)
            {
                // Each bar is reactivated with its children before it takes the player, undoing
                // the hiding done in the player-less branch.
                statBars[i].gameObject.SetActiveRecursively(true);
                statBars[i].SetPlayer( player );
            }
        }
        else
        {
            // Only active widgets are found here. Each one is dimmed to 0.25 alpha but stays
            // active.
            var childWidgets = playerStatPanel.GetComponentsInChildren<UIWidget>();
            foreach (var widget in childWidgets)
            {
                var col = widget.color;
                col.a = 0.25f;
                widget.color = col;
            }

            // The name and rank labels are hidden outright rather than dimmed.
            playerNameLabel.gameObject.active = false;
            playerRankLabel.gameObject.active = false;

            for (int i = 0; i < statBars.Length; i++)
            {
                statBars[i].gameObject.SetActiveRecursively( false );
            }
                
        }

        // A null game leaves the rewards, score, result and stat grid as an earlier call set them.
        if (game != null)
        {
            var rewards = game.GetRewards();
            // Rewards
            if (rewards != null)
            {
                cashLabel.text = rewards.Reward_cash.ToString();
                coinsLabel.text = rewards.Reward_coin.ToString();

                if (player != null)
                {
                    // Each indicator turns on only for a positive increase. For example, shooting
                    // +2 turns it on with 2, while 0 passes false with 0.
                    statBars[ 0 ].SetIndicator( rewards.statIncrease_shooting > 0, rewards.statIncrease_shooting );
                    statBars[ 1 ].SetIndicator( rewards.statIncrease_blocking > 0, rewards.statIncrease_blocking );
                    statBars[ 2 ].SetIndicator( rewards.statIncrease_ballhandling > 0, rewards.statIncrease_ballhandling );
                    statBars[ 3 ].SetIndicator( rewards.statIncrease_rebounding > 0, rewards.statIncrease_rebounding );
                }
            } // No Rewards
            else
            {
                cashLabel.text = "0";
                coinsLabel.text = "0";

                // Fixed count of four, so statBars must have at least four entries. Without a
                // player the bars are hidden, and so are the labels the indicators write.
                if (player != null)
                {
                    for (int i = 0; i < 4; i++)
                    {
                        // When there are no rewards, every indicator is turned on with a zero
                        // increase.
                        statBars[ i ].SetIndicator( true, 0 );
                    }
                }
            }

            finalScoreLabel.text = game.GetScore().ToString();
            // GetWin alone picks the result line.
            resultLabel.text = (game.GetWin()) ? "YOU WIN!" : "YOU LOSE!";

            var stats = game.GetStats();
            // Stats?
            if (stats != null)
            {
                // Asks the grid for one row per stat, then fills GridInstances[i] from stats[i].
                // The grid must therefore hold at least stats.Length instances.
                grid.InstantiateElements( stats.Length );

                for (int i = 0; i < stats.Length; i++)
                {
                    grid.GridInstances[i].GetComponent<NameValuePair>().SetNameValue( stats[i].statName, stats[i].statValue.ToString() );
                }
            }
            else
            {
                // Clearing the grid keeps rows from an earlier game from lingering when this game
                // has no stats.
                grid.ClearElements();
            }
        }
    }

    /// <summary>
    /// Runs the same steps as the overload above, fed from arguments. Here, a null stats array
    /// leaves the grid as it was instead of clearing it.
    /// </summary>
    public void SetupStats(bool win, int score, Minigame.MinigameReward reward, Minigame.MinigameStat[] stats, FSPlayer player)
    {
        if (player != null)
        {
            var childWidgets = playerStatPanel.GetComponentsInChildren<UIWidget>(true);
            foreach (var widget in childWidgets)
            {
                var col = widget.color;
                col.a = 1;
                widget.color = col;

                widget.gameObject.active = true;

            }

            playerNameLabel.text = player.GetName();

            switch (player.teamLevel)
            {
                // Street
                case 0:
                    playerRankLabel.text = "STREET";
                    break;
                // HS
                case 1:
                    playerRankLabel.text = "HIGH SCHOOL";
                    break;
                // college
                case 2:
                    playerRankLabel.text = "COLLEGE";
                    break;
                // pro
                case 3:
                    playerRankLabel.text = "PROFESSIONAL";
                    break;
            }

            for (int i = 0; i < statBars.Length; i++)
            {
                statBars[i].gameObject.SetActiveRecursively(true);
                statBars[i].SetPlayer( player );
            }
        }
        else
        {
            var childWidgets = playerStatPanel.GetComponentsInChildren<UIWidget>();
            foreach (var widget in childWidgets)
            {
                var col = widget.color;
                col.a = 0.25f;
                widget.color = col;
            }
            
            playerNameLabel.gameObject.active = false;
            playerRankLabel.gameObject.active = false;
            
            for (int i = 0; i < statBars.Length; i++)
            {
                statBars[i].gameObject.SetActiveRecursively( false );
            }
            
        }

        // Rewards
        if (reward != null)
        {
            // With no reward object, the cash and coin labels fall back to "0" below.
            cashLabel.text = reward.Reward_cash.ToString();
            coinsLabel.text = reward.Reward_coin.ToString();

            if (player != null)
            {
                statBars[ 0 ].SetIndicator( reward.statIncrease_shooting > 0, reward.statIncrease_shooting );
                statBars[ 1 ].SetIndicator( reward.statIncrease_blocking > 0, reward.statIncrease_blocking );
                statBars[ 2 ].SetIndicator( reward.statIncrease_ballhandling > 0, reward.statIncrease_ballhandling );
                statBars[ 3 ].SetIndicator( reward.statIncrease_rebounding > 0, reward.statIncrease_rebounding );
            }
        } // No Rewards
        else
        {
            cashLabel.text = "0";
            coinsLabel.text = "0";

            if (player != null)
            {
                for (int i = 0; i < 4; i++)
                {
                    statBars[ i ].SetIndicator( true, 0 );
                }
            }
        }
        
        // Score and result are written on every call, with no game object to check.
        finalScoreLabel.text = score.ToString();
        resultLabel.text = (win) ? "YOU WIN!" : "YOU LOSE!";
        
        // Stats?
        if (stats != null)
        {
            grid.InstantiateElements( stats.Length );
            
            for (int i = 0; i < stats.Length; i++)
            {
                grid.GridInstances[i].GetComponent<NameValuePair>().SetNameValue( stats[i].statName, stats[i].statValue.ToString() );
            }
        }
    }
}
