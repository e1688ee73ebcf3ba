namespace Veltelio.UnityWebService.ResidencePlus.Client {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "10.5.2.0 (Newtonsoft.Json v11.0.0.0)")]
    public enum ZoneSubType {

        Unspecified = 0,

        Kitchen = 1,

        Bathroom = 2,

        Livingroom = 3,

        Bedroom = 4,

        Hall = 5,

        Basement = 6,

        Corridor = 7,

        Office = 8,

        Attic = 9,

        Storage = 10,

        RoomSection = 11,

        House = 1001,

        Apartment = 1002,

        Room = 1003,

        GeographicArea = 2001,

        BuildingArea = 2002,

        Building = 2003,

        BuildingSection = 2004,

        BuildingFloor = 2005,

    }
}
