/// <summary>
/// Names six banner positions: top or bottom, each centered, left or right.
/// </summary>
public enum AMN_BannerAlign { Top, TopLeft, TopRight, Bottom, BottomLeft, BottomRight };
