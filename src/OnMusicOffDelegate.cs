public delegate void OnMusicOffDelegate();
