namespace GooglePlayGames { }
