/// <summary>
/// Differentiate the list of potential missions.
/// </summary>
public enum EMission : byte
{
    /// <summary>
    /// Zero marks no mission; the members follow on without gaps, so MissionN holds the value N
    /// from 1 to 30, well inside the byte range.
    /// </summary>
    None = 0,
    Mission1,
    Mission2,
    Mission3,
    Mission4,
    Mission5,
    Mission6,
    Mission7,
    Mission8,
    Mission9,
    Mission10,
    Mission11,
    Mission12,
    Mission13,
    Mission14,
    Mission15,
    Mission16,
    Mission17,
    Mission18,
    Mission19,
    Mission20,
    Mission21,
    Mission22,
    Mission23,
    Mission24,
    Mission25,
    Mission26,
    Mission27,
    Mission28,
    Mission29,
    Mission30,
}
