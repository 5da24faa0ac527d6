/*
 * Stores one book's activity figures for a child: the book as a StatisticsItem, the transaction
 * start and finish as strings, and counts and second totals for transactions, reading, preview,
 * exams and games, plus maxima for exams and games. The full constructor copies each of its
 * seventeen arguments into the matching field, and each property reads or writes its field
 * unchanged, with no validation. The parameterless constructor leaves Book and both strings null
 * and every number zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChildBookStatisticsItem
{
    StatisticsItem book;

    /// <summary>
    /// The start and finish are kept as strings, so nothing here parses them or checks that the
    /// start comes before the finish.
    /// </summary>
    string transactionStart;
    string transactionFinish;
    int transactionCount;
    int transactionSeconds;

    int completedCount;
    int suggested;

    int readCount;
    int readSeconds;

    int previewCount;
    int previewSeconds;

    int examCount;
    int examSeconds;
    int examMax;

    int gameCount;
    int gameSeconds;
    int gameMax;

    //
    // Constructors
    //

    public ChildBookStatisticsItem() { }
    /// <summary>
    /// All arguments are positional and most are int, so swapping two of them still compiles; for
    /// example, passing readSeconds before readCount stores 600 as the count and 3 as the seconds.
    /// Keep call sites in the declared order.
    /// </summary>
    public ChildBookStatisticsItem(StatisticsItem book, string transactionStart, string transactionFinish, int transactionCount, int transactionSeconds, int completedCount, int suggested, int readCount, int readSeconds, int previewCount, int previewSeconds, int examCount, int examSeconds, int examMax, int gameCount, int gameSeconds, int gameMax)
    {
        this.book = book;

        this.transactionStart = transactionStart;
        this.transactionFinish = transactionFinish;
        this.transactionCount = transactionCount;
        this.transactionSeconds = transactionSeconds;

        this.completedCount = completedCount;
        this.suggested = suggested;

        this.readCount = readCount;
        this.readSeconds = readSeconds;

        this.previewCount = previewCount;
        this.previewSeconds = previewSeconds;

        this.examCount = examCount;
        this.examSeconds = examSeconds;
        this.examMax = examMax;

        this.gameCount = gameCount;
        this.gameSeconds = gameSeconds;
        this.gameMax = gameMax;
    }

    //
    // Getters and Setter
    //

    public StatisticsItem Book
    {
        get { return book; }
        set { book = value; }
    }

    public string TransactionStart
    {
        get { return transactionStart; }
        set { transactionStart = value; }
    }

    public string TransactionFinish
    {
        get { return transactionFinish; }
        set { transactionFinish = value; }
    }

    /// <summary>
    /// The counts and second totals are independent; a TransactionCount of 0 does not force
    /// TransactionSeconds to 0.
    /// </summary>
    public int TransactionCount
    {
        get { return transactionCount; }
        set { transactionCount = value; }
    }

    public int TransactionSeconds
    {
        get { return transactionSeconds; }
        set { transactionSeconds = value; }
    }

    public int CompletedCount
    {
        get { return completedCount; }
        set { completedCount = value; }
    }

    public int Suggested
    {
        get { return suggested; }
        set { suggested = value; }
    }

    public int ReadCount
    {
        get { return readCount; }
        set { readCount = value; }
    }

    public int ReadSeconds
    {
        get { return readSeconds; }
        set { readSeconds = value; }
    }

    public int PreviewCount
    {
        get { return previewCount; }
        set { previewCount = value; }
    }

    public int PreviewSeconds
    {
        get { return previewSeconds; }
        set { previewSeconds = value; }
    }

    public int ExamCount
    {
        get { return examCount; }
        set { examCount = value; }
    }

    public int ExamSeconds
    {
        get { return examSeconds; }
        set { examSeconds = value; }
    }

    public int ExamMax
    {
        get { return examMax; }
        set { examMax = value; }
    }

    public int GameCount
    {
        get { return gameCount; }
        set { gameCount = value; }
    }

    public int GameSeconds
    {
        get { return gameSeconds; }
        set { gameSeconds = value; }
    }

    public int GameMax
    {
        get { return gameMax; }
        set { gameMax = value; }
    }
}
