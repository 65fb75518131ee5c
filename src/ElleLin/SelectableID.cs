namespace ElleLin
{
    /// <summary>
    /// IDs of the selectable objects; the ID is the member's name. The producer members are set on
    /// each ProducerViewModel in the inspector and carry the names of the ProducerType members.
    /// </summary>
    public enum SelectableID
    {
        TownHall,
        WorkerBuilding,
        RegionTown,
        IslandSettingTeaser,
        DragonIslandTeaser,
        Farm,
        FarmTutorial,
        Mill,
        MillTutorial,
        Bakery,
        BakeryNoInput,
        BakeryTutorial,
        Woodcutter,
        WoodcutterTutorial,
        Sawmill,
        SawmillTutorial,
        Well,
        Church,
        Mine,
        Smith,
        Tavern,
        TavernOnlyWineInput,
        Inventor,
        InventorWithoutInput,
        Casino,
        Fisher,
        Alchemist,
        AlchemistNoInput,
        Medic,
        MedicOnlyDrunksInput,
        SheepFarm,
        SheepFarmNoInput,
        Tailor,
        Artist,
        ArtistOnlyHealthInput,
        Bank,
        BankOnlyLuckInput
    }
}
