/*
 * Maps each animation a character skin can play to its clip names, which are held in an Animation
 * attribute on each enum member. Each attribute takes an intro clip, a loop clip, an outro clip
 * and a reverseOutAnimation flag. An empty string marks a phase that the entry lacks, so
 * single-clip entries fill only the first slot. Several actions appear both as one three-phase
 * entry and as a split pair: an InLoop member with the intro and loop but no outro, and a separate
 * Out member that holds that outro alone, so each half is a value of its own.
 */
namespace SkinAnimations
{
    /// <summary>
    /// The enum is backed by byte, so it can hold at most 256 values. Members after None take
    /// consecutive values in declaration order, so inserting or moving a member shifts the number
    /// of every member below it.
    /// </summary>
    public enum EAnimations: byte
    {
        /// <summary>
        /// None has empty strings for all three clips and a false flag, and it is the value 0 that
        /// a default EAnimations holds.
        /// </summary>
        [Animation("", "", "", false)]
        None = 0,

        /// <summary>
        /// The basic locomotion entries pass the flag positionally as true and name one clip, with
        /// no loop or outro.
        /// </summary>
        [Animation("basic/idle", "", "", true)]
        Idle,

        [Animation("basic/walk", "", "", true)]
        Walk,

        [Animation("basic/run", "", "", true)]
        Run,

        [Animation("basic/run_panic", "", "", true)]
        RunPanic,

        /// <summary>
        /// Talk, Tweet and Eat use all three phases under one folder, with the flag false.
        /// </summary>
        [Animation("talk/in", "talk/loop", "talk/out", reverseOutAnimation: false)]
        Talk,

        [Animation("tweet/in", "tweet/loop", "tweet/out", reverseOutAnimation: false)]
        Tweet,

        [Animation("eat/in", "eat/loop", "eat/out", reverseOutAnimation: false)]
        Eat,

        /// <summary>
        /// Vomit reuses the eat folder but is a single clip, with no loop or outro.
        /// </summary>
        [Animation("eat/vomit", "", "", reverseOutAnimation: false)]
        Vomit,

        [Animation("basic/use", "", "", reverseOutAnimation: false)]
        Use,


        /// <summary>
        /// AttendantApplaud and AttendantApplaudInLoop list the same intro and loop and no outro,
        /// and they differ only in the flag. The outro lives on its own in AttendantApplaudOut.
        /// </summary>
        [Animation("applause/in", "applause/loop", "", reverseOutAnimation: false)]
        AttendantApplaud,

        [Animation("applause/in", "applause/loop", "", reverseOutAnimation: true)]
        AttendantApplaudInLoop,

        [Animation("applause/out", "", "", reverseOutAnimation: false)]
        AttendantApplaudOut,


        /// <summary>
        /// The spawn and thrown clip names recur below for the security and other staff members.
        /// Each repeat is a separate enum value with identical strings.
        /// </summary>
        [Animation("spawn/in", "", "", reverseOutAnimation: false)]
        SpawnIn,

        [Animation("spawn/out", "", "", reverseOutAnimation: false)]
        SpawnOut,


        [Animation("greet/in", "greet/loop", "greet/out", reverseOutAnimation: false)]
        AttendantGreet,

        [Animation("thrown/in_air", "", "", reverseOutAnimation: false)]
        AttendantThrownInAir,

        [Animation("thrown/land", "", "", reverseOutAnimation: false)]
        AttendantThrownLand,

        [Animation("impatient/out", "", "", reverseOutAnimation: false)]
        AttendantImpatient,

        /// <summary>
        /// A clip named as a loop is passed in the intro slot with the flag true, in the same way
        /// as AttendantDance and the hungry run, walk and idle entries.
        /// </summary>
        [Animation("fight/cheering/loop", "", "", reverseOutAnimation: true)]
        AttendantfightCheering,

        [Animation("fight/booing/int", "fight/booing/loop", "fight/booing/out", reverseOutAnimation: false)]
        AttendantfightBooing,

        [Animation("pictures/out", "", "", reverseOutAnimation: false)]
        AttendantPictures,

        [Animation("hide/in", "hide/loop", "", reverseOutAnimation: true)]
        AttendantHideInLoop,

        [Animation("hide/out", "", "", reverseOutAnimation: false)]
        AttendantHideOut,

        [Animation("hungry/out", "", "", reverseOutAnimation: false)]
        AttendantHungry,

        [Animation("death", "", "", reverseOutAnimation: false)]
        AttendantDie,

        [Animation("pee_dance/idle/in", "pee_dance/idle/loop", "", reverseOutAnimation: true)]
        AttendantPeeDanceIdleInLoop,

        [Animation("pee_dance/idle/out", "", "", reverseOutAnimation: false)]
        AttendantPeeDanceIdleOut,


        /// <summary>
        /// AttendantPeeDanceMove is the full three-phase form. AttendantPeeDanceMoveInLoop and
        /// AttendantPeeDanceMoveOut split the same clips into an intro-and-loop half and an outro
        /// half.
        /// </summary>
        [Animation("pee_dance/move/in", "pee_dance/move/loop", "pee_dance/move/out", reverseOutAnimation: false)]
        AttendantPeeDanceMove,

        [Animation("pee_dance/move/in", "pee_dance/move/loop", "", reverseOutAnimation: true)]
        AttendantPeeDanceMoveInLoop,

        [Animation("pee_dance/move/out", "", "", reverseOutAnimation: false)]
        AttendantPeeDanceMoveOut,

        [Animation("tired/out", "", "", reverseOutAnimation: false)]
        AttendantTired,

        [Animation("out_of_cash/out", "", "", reverseOutAnimation: false)]
        AttendantOutOfCash,

        [Animation("dance/loop", "", "", reverseOutAnimation: true)]
        AttendantDance,

        [Animation("hungry/run", "", "", reverseOutAnimation: true)]
        AttendantRunHungry,

        [Animation("collide/out", "", "", reverseOutAnimation: false)]
        AttendantCollide,


        [Animation("hungry/walk", "", "", reverseOutAnimation: true)]
        AttendantWalkHungry,

        [Animation("hungry/idle", "", "", reverseOutAnimation: true)]
        AttendantIdleHungry,
        


        //--alien skins
        [Animation("basic/walk", "", "", reverseOutAnimation: false)]
        AlienWalk,

        [Animation("fight/from_idle", "", "", reverseOutAnimation: false)]
        AlienfightFromIdle,

        [Animation("fight/idle", "", "", reverseOutAnimation: false)]
        AlienfightIdle,

        [Animation("fight/move", "", "", reverseOutAnimation: false)]
        AlienfightMove,

        [Animation("fight/hit", "", "", reverseOutAnimation: false)]
        AlienfightHit,

        [Animation("fight/hit_land", "", "", reverseOutAnimation: false)]
        AlienfightHitLand,

        [Animation("fight/jumpback", "", "", reverseOutAnimation: false)]
        AlienfightJumpBack,

        [Animation("fight/landback", "", "", reverseOutAnimation: false)]
        AlienfightLandBack,

        [Animation("fight/to_idle", "", "", reverseOutAnimation: false)]
        AlienfightToIdle,


        [Animation("fight/die", "", "", reverseOutAnimation: false)]
        AlienfightDie,

        [Animation("hurt/out", "", "", reverseOutAnimation: false)]
        AlienHurtOut,

        [Animation("fight_con/in", "fight_con/loop", "fight_con/out", reverseOutAnimation: false)]
        AlienfightCon,

        /// <summary>
        /// AlienBoothAttack chains fight/move, fight/hit and fight/hit_land as intro, loop and
        /// outro, which are the same clips that AlienfightMove, AlienfightHit and AlienfightHitLand
        /// play singly.
        /// </summary>
        [Animation("fight/move", "fight/hit", "fight/hit_land", reverseOutAnimation: false)]
        AlienBoothAttack,

        /// <summary>
        /// The anticipate clip is followed by the hit clip in the loop slot, with no outro and the
        /// flag false.
        /// </summary>
        [Animation("fight/anticipate", "fight/hit", "", reverseOutAnimation: false)]
        AlienBoothAttackCapuli,


        [Animation("spawn/in", "", "", reverseOutAnimation: false)]
        StaffSecuritySpawnIn,

        [Animation("spawn/out", "", "", reverseOutAnimation: false)]
        StaffSecuritySpawnOut,

        [Animation("thrown/in_air", "", "", reverseOutAnimation: false)]
        StaffSecurityThrownInAir,

        [Animation("thrown/land", "", "", reverseOutAnimation: false)]
        StaffSecurityThrownLand,

        [Animation("alert/out", "", "", reverseOutAnimation: false)]
        StaffSecutiryAlert,

        [Animation("extinguisher/in", "extinguisher/loop", "extinguisher/out", reverseOutAnimation: false)]
        StaffSecurityExtinguishing,

        [Animation("paperplease/in", "paperplease/loop", "paperplease/out", reverseOutAnimation: false)]
        StaffSecurityFrisking,


        [Animation("hide/in", "hide/loop", "hide/out", reverseOutAnimation: false)]
        StaffHide,


        [Animation("spawn/in", "", "", reverseOutAnimation: false)]
        StaffSpawnIn,

        [Animation("spawn/out", "", "", reverseOutAnimation: false)]
        StaffSpawnOut,

        [Animation("thrown/in_air", "", "", reverseOutAnimation: false)]
        StaffThrowInAir,

        [Animation("thrown/land", "", "", reverseOutAnimation: false)]
        StaffThrownLand,

        /// <summary>
        /// Both maintenance actions follow the split pattern. StaffMaintenanceBrooming and
        /// StaffMaintenanceRepairs carry all three phases, while their InLoop members drop the
        /// outro and set the flag, and StaffMaintenanceBroomingOut and StaffMaintenanceRepairsInOut
        /// hold the outro alone.
        /// </summary>
        [Animation("clean/in", "clean/loop", "clean/out", reverseOutAnimation: false)]
        StaffMaintenanceBrooming,

        [Animation("clean/in", "clean/loop", "", reverseOutAnimation: true)]
        StaffMaintenanceBroomingInLoop,

        [Animation("clean/out", "", "", reverseOutAnimation: false)]
        StaffMaintenanceBroomingOut,

        [Animation("repair/in", "repair/loop", "", reverseOutAnimation: true)]
        StaffMaintenanceRepairsInLoop,

        [Animation("repair/out", "", "", reverseOutAnimation: false)]
        StaffMaintenanceRepairsInOut,

        [Animation("repair/in", "repair/loop", "repair/out", reverseOutAnimation: false)]
        StaffMaintenanceRepairs,



        [Animation("basic/use", "", "", reverseOutAnimation: false)]
        VIPUse,

        [Animation("sit/in", "", "", reverseOutAnimation: false)]
        VIPSitIn,

        /// <summary>
        /// The sit intro is followed by sit/idle as the loop. VIPSitIdle uses that loop clip alone,
        /// and VIPSitOut holds the exit clip.
        /// </summary>
        [Animation("sit/in", "sit/idle", "", reverseOutAnimation: true)]
        VIPSitInIdle,

        [Animation("sit/idle", "", "", reverseOutAnimation: false)]
        VIPSitIdle,

        [Animation("sit/Out", "", "", reverseOutAnimation: false)]
        VIPSitOut,

        [Animation("hide/int", "hide/loop", "hide/out", reverseOutAnimation: false)]
        VIPHide,

        [Animation("sit/autograph", "", "", reverseOutAnimation: false)]
        VIPAutograph,



        /// <summary>
        /// The critter clips and several Wray clips have no folder prefix, unlike the attendant and
        /// staff paths.
        /// </summary>
        [Animation("idle", "", "", reverseOutAnimation: true)]
        CritterIdle,

        [Animation("run", "", "", reverseOutAnimation: true)]
        CritterRun,

        [Animation("die", "", "", reverseOutAnimation: false)]
        CritterDie,


        [Animation("happy", "", "", reverseOutAnimation: true)]
        WrayHappy,

        [Animation("autograph", "", "", reverseOutAnimation: false)]
        WrayAutograph,

        [Animation("applause/in", "applause/loop", "", reverseOutAnimation: true)]
        WrayApplauseInLoop,

        [Animation("applause/out", "", "", reverseOutAnimation: false)]
        WrayApplauseOut,


        [Animation("lookaround/in", "lookaround/loop", "lookaround/out", reverseOutAnimation: false)]
        WrayLookAround,


        [Animation("basic/approval", "", "", reverseOutAnimation: false)]
        WrayApproval,



        /// <summary>
        /// This entry passes the flag positionally, as the basic entries do; its value false
        /// matches the named form used elsewhere.
        /// </summary>
        [Animation("rubbinghands/in", "rubbinghands/loop", "rubbinghands/out", false)]
        WrayRubbingHands,



        [Animation("happy", "", "", reverseOutAnimation: false)]
        LostAndFoundHappy,

        //-----alien 12 punch
        [Animation("fight/12punch", "", "", reverseOutAnimation: false)]
        FightOneTwoPunch,

        // Office idle extras played by OfficeWrayController; each is a single clip that returns to idle.
        [Animation("applebank", "", "", reverseOutAnimation: false)]
        WrayAppleBank,

        [Animation("bankgems", "", "", reverseOutAnimation: false)]
        WrayBankGems,

        [Animation("generic02", "", "", reverseOutAnimation: false)]
        WrayGeneric02,

        [Animation("lookatphone", "", "", reverseOutAnimation: false)]
        Wray_LookAtPhone,

        [Animation("brushfur", "", "", reverseOutAnimation: false)]
        Wray_BrushFur,

        [Animation("wiggleears", "", "", reverseOutAnimation: false)]
        Wray_WiggleEars,

        [Animation("danceyay", "", "", reverseOutAnimation: false)]
        Wray_DanceYay,

        /// <summary>
        /// This is the last member, so it has the highest byte value, and members appended after it
        /// leave every existing value unchanged.
        /// </summary>
        [Animation("takeacandyfrombag", "", "", reverseOutAnimation: false)]
        Wray_TakeACandyFromBag

    }
}
