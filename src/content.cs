/// <summary>
/// Holds one record as fourteen public string auto-properties with a parameterless constructor, so
/// it is built empty and filled through setters; it does no validation, and each property stays
/// null until assigned.
/// </summary>
public class content {
    public content() { }

    #region Properties
    public string id
    {
        get;
        set;
    }
    public string type
    {
        get;
        set;
    }
    public string sound
    {
        get;
        set;
    }
    public string questionC
    {
        get;
        set;
    }
    public string picture
    {
        get;
        set;
    }
    public string Ranswer
    {
        get;
        set;
    }
    /// <summary>
    /// answerTuA to answerTuD and answerCA to answerCD are separate A to D sets, and nothing here
    /// links them to each other or to Ranswer.
    /// </summary>
    public string answerTuA
    {
        get;
        set;
    }
    public string answerTuB
    {
        get;
        set;
    }
    public string answerTuC
    {
        get;
        set;
    }
    public string answerTuD
    {
        get;
        set;
    }
    public string answerCA
    {
        get;
        set;
    }
    public string answerCB
    {
        get;
        set;
    }
    public string answerCC
    {
        get;
        set;
    }
    public string answerCD
    {
        get;
        set;
    }
    #endregion
}
