/*
 * Stage task kinds with sparse byte codes from 0 to 85. FinishWar and
 * BeatTimeForDefeatingMonstersInTheStage equal Finish's 1 and FinishWarInXSeconds equals 10, so
 * stored data cannot tell these names apart.
 */
namespace LegendaryLibrary.Models.General.MapData.Tasks {
    //append only
    public enum TaskTypes : byte {
        None = 0,
        Finish = 1,
        FinishInXSeconds = 10,
        FinishWithXNumberOfHeroes = 20,
        FinishWithXHero = 21,
        FinishWithoutXHero = 26,
        FinishWithoutUsingAnySkill = 41,
        FinishWithoutUsingXSkill = 42,
        KillXEnemiesWithYHero = 50,
        ReachWaveX = 81,
        Unspecified = 82,
        TimeLimit = 84,
        Timer = 85,
        FinishWar = Finish,
        BeatTimeForDefeatingMonstersInTheStage = Finish,
        FinishWarInXSeconds = FinishInXSeconds
    }
}
