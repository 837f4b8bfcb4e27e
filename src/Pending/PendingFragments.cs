// Placeholders for first-commit classes whose files are not in the build yet. Each issue that
// brings a file in (Shark/MissionManager.cs, XingYuRacingManager.cs, WeatherManager.cs) deletes
// its placeholder here. They hold only what GameManager.cs calls.

