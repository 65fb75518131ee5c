namespace ElleLin
{
    /// <summary>
    /// Producer kinds. The names are the producer keys of the town configs, and saved producers are
    /// stored under the int values, so members keep their numbers.
    /// </summary>
    public enum ProducerType
    {
        Farm = 0,
        FarmTutorial = 1,
        Mill = 2,
        MillTutorial = 3,
        Bakery = 4,
        BakeryNoInput = 5,
        BakeryTutorial = 6,
        Woodcutter = 7,
        WoodcutterTutorial = 8,
        Sawmill = 9,
        SawmillTutorial = 10,
        Well = 11,
        Church = 12,
        Mine = 13,
        Smith = 14,
        Tavern = 15,
        TavernOnlyWineInput = 16,
        Inventor = 17,
        InventorWithoutInput = 18,
        Casino = 19,
        Fisher = 20,
        Alchemist = 21,
        AlchemistNoInput = 22,
        Medic = 23,
        MedicOnlyDrunksInput = 24,
        SheepFarm = 25,
        SheepFarmNoInput = 26,
        Tailor = 27,
        Artist = 28,
        ArtistOnlyHealthInput = 29,
        Bank = 30,
        BankOnlyLuckInput = 31,
    }
}
