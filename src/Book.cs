using UnityEngine;

public class Book
{

	private int _bookId;
	private BookProgress _bookProcess;
	private WordContainer _wordSource;

	/// <summary>
	/// Only stores the id; Load must run before anything uses the word list or the progress.
	/// </summary>
	public Book(int bookid)
	{
		_bookId = bookid;
	}

	/// <summary>
	/// Gets or sets the book identifier.
	/// </summary>
	/// <value>The book identifier.</value>
	public int bookId
	{
		get { return _bookId; }
		set { _bookId = value; }
	}

	/// <summary>
	/// Gets or sets the book process.
	/// </summary>
	/// <value>The book process.</value>
	private BookProgress bookProcess
	{
		get { return _bookProcess; }
		set { _bookProcess = value; }
	}

	/// <summary>
	/// Gets or sets the word source.
	/// </summary>
	/// <value>The word source.</value>
	private WordContainer wordSource
	{
		get { return _wordSource; }
		set { _wordSource = value; }
	}

	/// <summary>
	/// Builds the process.
	/// </summary>
	public void BuildProcess()
	{
		// The progress created here is replaced a few lines below in every case.
		if( _bookProcess == null )
		{
			_bookProcess = new BookProgress();
		}
		
		GameManager gm = GameManager.GetInstance();
		// Builds fresh progress for the current player, so any earlier progress on this book is
		// discarded.
		_bookProcess = new BookProgress();
		_bookProcess.PlayerId = gm.CurrentPlayer.PlayerId;
		_bookProcess.BookId = _bookId;
		_bookProcess.TotalWord = _wordSource.words.Count;
		// EndDate starts at the current UTC time, so the planned end is 200 days from now.
		_bookProcess.EndDate = _bookProcess.EndDate.AddDays(200.0);
		_bookProcess.TodayPlanWord = 50;
		// The daily word count depends on the plan of 50 words and the number of words already in
		// progress, so both must be set first.
		_bookProcess.TodayWord = WordScheduler.GetInstance().CalcTodayWord( _bookProcess.TodayPlanWord, _bookProcess.InProgress );
	}

	/// <summary>
	/// Load this book.
	/// </summary>
	public void Load()
	{
		// The resource name is "word" plus the id, for example "word3" for book 3.
		string resname = "word" + _bookId.ToString();
		Debug.Log("LoadBook: " + resname);
		TextAsset ta = Resources.Load( resname ) as TextAsset;
		// If no text asset has that name, ta is null and reading its text throws.
		_wordSource = WordContainer.LoadFromText( ta.text );


		// Must come after the word source is loaded, because the total word count comes from it.
		BuildProcess();

	}
}
