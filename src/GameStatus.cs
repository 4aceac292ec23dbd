/// <summary>
/// The game's mode, held in AppObject.gameStatus, which starts at Playing.
/// </summary>
public enum GameStatus { Playing, CutScene }
