/*
 * Holds one child's overall statistics: the child as a StatisticsItem, login and transaction
 * ranges as strings with their counts, book-completion figures, time split by activity,
 * suggested-book figures, and a list of per-book ChildBookStatisticsItem entries. The full
 * constructor sets every field except childBooks, which stays null until ChildBooks is assigned.
 * Code that reads the statistics must check ChildBooks for null before iterating it. Properties
 * are plain field accessors with no checks.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ChildGeneralStatisticsItem
{
    StatisticsItem child;
    /// <summary>
    /// Neither constructor initialises this list. The setter stores the caller's list reference, so
    /// later additions to that list appear through ChildBooks.
    /// </summary>
    List<ChildBookStatisticsItem> childBooks;

    string loginStart;
    string loginFinish;
    int loginCount;

    string transactionStart;
    string transactionFinish;
    int transactionCount;

    int bookCompleted;
    int bookMultipleCompleted;
    int bookRelated;

    /// <summary>
    /// The overall total is stored on its own rather than computed. With secondsRead = 100 and
    /// secondsGame = 50, seconds stays whatever the caller passed, not 150.
    /// </summary>
    int seconds;
    int secondsRead;
    int secondsGame;
    int secondsExam;
    int secondsPreview;

    /// <summary>
    /// These three suggested figures are independent inputs, and no relation between them is
    /// enforced here.
    /// </summary>
    int suggested;
    int suggestedCompleted;
    int suggestedStarted;

    //
    // Constructors
    //

    public ChildGeneralStatisticsItem() { }
    /// <summary>
    /// Takes eighteen positional arguments of the same few types, so a mix-up such as swapping
    /// loginStart and loginFinish compiles silently. The list of books is set separately through
    /// ChildBooks.
    /// </summary>
    public ChildGeneralStatisticsItem(StatisticsItem child, string loginStart, string loginFinish, int loginCount, string transactionStart, string transactionFinish, int transactionCount, int bookCompleted, int bookMultipleCompleted, int bookRelated, int seconds, int secondsRead, int secondsGame, int secondsExam, int secondsPreview, int suggested, int suggestedCompleted, int suggestedStarted)
    {
        this.child = child;

        this.loginStart = loginStart;
        this.loginFinish = loginFinish;
        this.loginCount = loginCount;

        this.transactionStart = transactionStart;
        this.transactionFinish = transactionFinish;
        this.transactionCount = transactionCount;

        this.bookCompleted = bookCompleted;
        this.bookMultipleCompleted = bookMultipleCompleted;
        this.bookRelated = bookRelated;

        this.seconds = seconds;
        this.secondsRead = secondsRead;
        this.secondsGame = secondsGame;
        this.secondsExam = secondsExam;
        this.secondsPreview = secondsPreview;

        this.suggested = suggested;
        this.suggestedCompleted = suggestedCompleted;
        this.suggestedStarted = suggestedStarted;
    }

    //
    // Getters and Setter
    //

    public StatisticsItem Child
    {
        get { return child; }
        set { child = value; }
    }

    /// <summary>
    /// Returns null for any instance built by either constructor until a list is assigned.
    /// </summary>
    public List<ChildBookStatisticsItem> ChildBooks
    {
        get { return childBooks; }
        set { childBooks = value; }
    }

    public string LoginStart
    {
        get { return loginStart; }
        set { loginStart = value; }
    }

    public string LoginFinish
    {
        get { return loginFinish; }
        set { loginFinish = value; }
    }

    public int LoginCount
    {
        get { return loginCount; }
        set { loginCount = value; }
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

    public int TransactionCount
    {
        get { return transactionCount; }
        set { transactionCount = value; }
    }

    public int BookCompleted
    {
        get { return bookCompleted; }
        set { bookCompleted = value; }
    }

    public int BookMultipleCompleted
    {
        get { return bookMultipleCompleted; }
        set { bookMultipleCompleted = value; }
    }

    public int BookRelated
    {
        get { return bookRelated; }
        set { bookRelated = value; }
    }

    public int Seconds
    {
        get { return seconds; }
        set { seconds = value; }
    }

    public int SecondsRead
    {
        get { return secondsRead; }
        set { secondsRead = value; }
    }

    public int SecondsGame
    {
        get { return secondsGame; }
        set { secondsGame = value; }
    }

    public int SecondsExam
    {
        get { return secondsExam; }
        set { secondsExam = value; }
    }

    public int SecondsPreview
    {
        get { return secondsPreview; }
        set { secondsPreview = value; }
    }

    public int Suggested
    {
        get { return suggested; }
        set { suggested = value; }
    }

    public int SuggestedCompleted
    {
        get { return suggestedCompleted; }
        set { suggestedCompleted = value; }
    }

    public int SuggestedStarted
    {
        get { return suggestedStarted; }
        set { suggestedStarted = value; }
    }
}
