namespace PriraTor
{
    /// <summary>
    /// How WeldShapesBase fills closed shapes: vectors or points, one or both directions, and the grid the fill lines follow.
    /// </summary>
    public enum eFillType
    {
        VectorsUniDirectionalSquareGrid,
        VectorsBiDirectionalSquareGrid,
        VectorsUniDirectionalIsoGrid,
        VectorsBiDirectionalIsoGrid,
        VectorsUniDirectionalEdgeToEdge,
        VectorsBiDirectionalEdgeToEdge,
        PointsUniDirectionalSquareGrid,
        PointsBiDirectionalSquareGrid,
        PointsUniDirectionalIsoGrid,
        PointsBiDirectionalIsoGrid,
        PointsUniDirectionalEdgeToEdge,
        PointsBiDirectionalEdgeToEdge
    }

    /// <summary>
    /// The orderings of VectorList.Sort.
    /// </summary>
    public enum SortType
    {
        Quality,
        StartProximity,
        LinkSize
    }

    /// <summary>
    /// The map projections of WrapSphere.
    /// </summary>
    public enum WrapType
    {
        Linear,
        Gall,
        Mercator,
        Isotropic,
        Stereographic
    }

    /// <summary>
    /// Barcode symbologies, in the order of Barcode.Gen2BarcodeType.
    /// </summary>
    public enum BarcodeType
    {
        DataMatrix,
        QRCode,
        Code39,
        Code128
    }

    /// <summary>
    /// The Hershey fonts that Hershey.exe draws.
    /// </summary>
    public enum HersheyFont
    {
        Sans,
        SansBold,
        Serif,
        SerifItalic,
        SerifBold,
        SerifBoldItalic,
        Cyrillic,
        Script,
        ScriptBold,
        GothicEnglish,
        GothicGerman,
        GothicItalian,
        SerifSymbol,
        SerifSymbolBold,
        SansSymbol,
        Glyph
    }
}
