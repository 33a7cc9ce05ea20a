public delegate void OnMusicOnDelegate();
