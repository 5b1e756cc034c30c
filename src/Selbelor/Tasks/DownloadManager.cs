/*
 * Keeps files in the persistent data folder in step with a remote index of "name|version|url"
 * lines. CheckVersion reads the local index, then queues one download of the remote index on a
 * TaskExecutor. When that index arrives, CompareList queues a download for each remote entry that
 * is missing locally or has a higher numeric version, and each successful download is written into
 * the data folder and recorded in the in-memory local list. When the executor signals the end of
 * its list with a null task after a comparison, the local index file is rewritten and Listeners
 * are raised. DownloadTask wraps one BestHTTP GET with retries, and TaskExecutor runs tasks in
 * order, either synchronously, on the thread pool, as a coroutine, or chained through completion
 * callbacks.
 */
using System;
using System.IO;
using System.Collections.Generic;

namespace Selbelor.Tasks
{
	public class DownloadManager
	{
		/// <summary>
		/// Counts retries after the first request, so a task can send up to four requests.
		/// </summary>
		public const int MAX_RETRIES = 3;
		
		public delegate void OnComplete();
		public event OnComplete Listeners;
		
		private Dictionary<string, FileEntry> mRemoteList;
		private Dictionary<string, FileEntry> mLocalList;
		
		private string mPersistentDataPath;
		private string mLocalIndexPath;
		/// <summary>
		/// Prefix for entries whose index line has no URL field; StringToList appends the file name
		/// to it.
		/// </summary>
		private string mRemoteIndexUrlRoot;
		
		private TaskExecutor mTaskExecutor;
		/// <summary>
		/// Stays false when the remote index download fails, so the end-of-list signal that follows
		/// then neither saves the index nor raises Listeners.
		/// </summary>
		private bool mCompared;
		
		/// <summary>
		/// Private, so the only instance is the one created by the static field at the end of the
		/// class.
		/// </summary>
		private DownloadManager()
		{
			mPersistentDataPath = UnityEngine.Application.persistentDataPath + "/";
			mLocalIndexPath = mPersistentDataPath + "index.txt";
			
			mTaskExecutor = new TaskExecutor();
			mTaskExecutor.Listeners += OnTaskComplete;
		}
		
		public static DownloadManager Instance {
			get { return mInstance; }
		}
		
		public void CheckVersion(string remoteUrl)
		{
			// Set remote index path root
			int remoteIndexSlash = remoteUrl.LastIndexOf('/');
			// For "a/b/index.txt" the root is "a/b/"; a URL with no slash, or only a leading one,
			// gives an empty root.
			if (remoteIndexSlash > 0) {
				mRemoteIndexUrlRoot = remoteUrl.Substring(0, remoteIndexSlash+1);
			} else {
				mRemoteIndexUrlRoot = string.Empty;
			}
			
			// Get local index
			if (mLocalList != null) {
				mLocalList.Clear();
			}
			if (File.Exists(mLocalIndexPath)) {
				StreamReader streamReader = File.OpenText(mLocalIndexPath);
				string data = streamReader.ReadToEnd();
				streamReader.Close();
				// Local lines without a URL field also get the remote root; lines written by
				// SaveLocalList always have three fields.
				mLocalList = StringToList(ref data);
			} else {
				// An empty index file is created so the next check can read it, and the local list
				// starts empty.
				StreamWriter streamWriter = File.CreateText(mLocalIndexPath);
				streamWriter.Write(string.Empty);
				streamWriter.Close();
				mLocalList = new Dictionary<string, FileEntry>();
			}
			
			// Get remote index
			mCompared = false;
			if (mRemoteList != null) {
				mRemoteList.Clear();
			}
			// Pending tasks of an earlier check are dropped so that only the index download runs.
			mTaskExecutor.ClearTasks();
			
			DownloadTask task = new DownloadTask(remoteUrl);
			task.MaxRetryCount = MAX_RETRIES;
			mTaskExecutor.AddTask(task);
			
			mTaskExecutor.ExecuteAsync();
		}
		
		/// <summary>
		/// Called once per finished task and with null when the executor has reached the end of its
		/// list.
		/// </summary>
		private void OnTaskComplete(ITask task)
		{
			if (task == null) {
				if (mCompared) {
					SaveLocalList();
					if (Listeners != null) {
						Listeners();
					}
				}
			} else if (task is DownloadTask && task.Success) {
				// Parse response. A failed download is skipped: the local copy and its recorded
				// version stay as they were, and a failed index downloads nothing.
				DownloadTask downloadTask = (DownloadTask)task;
				// Only the index task is built from a bare URL, so a null Entry identifies it.
				if (downloadTask.Entry == null) {
					// Got remote index
					string data = downloadTask.Data;
					mRemoteList = StringToList(ref data);
					mCompared = true;
					CompareList();
				} else {
					// Downloaded remote file
					FileEntry fileEntry = downloadTask.Entry;
					
					// Save data
					string localPath = mPersistentDataPath + fileEntry.Name;
					// A name such as "../x" resolves outside the data folder and is not written.
					if (!IsInsidePersistentDataPath(localPath)) {
						UnityEngine.Debug.LogWarning("Skipping file outside the data folder: " + fileEntry.Name);
						return;
					}
					if (!File.Exists(localPath)) {
						File.Delete(localPath);
					}
					// CreateText overwrites an existing file, so the downloaded text replaces the
					// old copy.
					StreamWriter streamWriter = File.CreateText(localPath);
					streamWriter.Write(downloadTask.Data);
					streamWriter.Close();
					
					FileEntry localEntry;
					// An existing entry keeps its URL and only takes the new version.
					if (mLocalList.TryGetValue(fileEntry.Name, out localEntry)) {
						localEntry.Version = fileEntry.Version;
					} else {
						// A new entry records the local path as its URL, and SaveLocalList writes
						// that path to the index.
						string[] arr = new string[]{fileEntry.Name, fileEntry.Version, mPersistentDataPath+fileEntry.Name};
						mLocalList.Add(fileEntry.Name, new FileEntry(arr));
					}
				}
			}
		}
		
		private bool IsInsidePersistentDataPath(string path)
		{
			// GetFullPath resolves ".." segments, so the prefix check compares real locations; the
			// length check rejects the folder path itself.
			string basePath = Path.GetFullPath(mPersistentDataPath);
			string fullPath = Path.GetFullPath(path);
			return fullPath.Length > basePath.Length && fullPath.StartsWith(basePath, StringComparison.Ordinal);
		}
		
		/// <summary>
		/// Splitting on both '\r' and '\n' turns CRLF endings into extra blank lines, which the
		/// trim check skips.
		/// </summary>
		private Dictionary<string, FileEntry> StringToList(ref string data)
		{
			Dictionary<string, FileEntry> list = new Dictionary<string, FileEntry>();
			if (data.Trim() != string.Empty) {
				string[] lines = data.Split(new char[]{'\r', '\n'});
				int lineCount = lines.Length;
				for (int i = 0; i < lineCount; i++) {
					if (lines[i].Trim() != string.Empty) {
						string[] fields = lines[i].Split(new char[]{'|'});
						// A line with one field throws IndexOutOfRange on fields[1]. A repeated name
						// throws on Add.
						if (fields.Length > 2 && fields[2].Trim() != string.Empty) {
							list.Add(fields[0].Trim(), new FileEntry(fields));
						} else {
							string[] arr = new string[]{fields[0], fields[1], mRemoteIndexUrlRoot+fields[0].Trim()};
							list.Add(fields[0].Trim(), new FileEntry(arr));
						}
					}
				}
			}
			return list;
		}
		
		private void CompareList()
		{
			// Removes the finished index task so the executor's list holds only file downloads.
			mTaskExecutor.ClearTasks();
			foreach (KeyValuePair<string, FileEntry> pair in mRemoteList) {
				FileEntry remoteEntry = pair.Value;
				FileEntry localEntry;
				if (mLocalList.TryGetValue(remoteEntry.Name, out localEntry)) {
					// Versions are parsed with the invariant culture, so "1.5" reads the same on
					// every device. The comparison is numeric: "1.10" parses as 1.1, which is
					// lower than "1.9".
					float remoteVersion = float.Parse(remoteEntry.Version, System.Globalization.CultureInfo.InvariantCulture);
					float localVersion = float.Parse(localEntry.Version, System.Globalization.CultureInfo.InvariantCulture);
					// An equal or higher local version means no download.
					if (localVersion < remoteVersion) {
						DownloadTask task = new DownloadTask(remoteEntry);
						task.MaxRetryCount = MAX_RETRIES;
						mTaskExecutor.AddTask(task);
					}
				} else {
					DownloadTask task = new DownloadTask(remoteEntry);
					task.MaxRetryCount = MAX_RETRIES;
					mTaskExecutor.AddTask(task);
				}
			}
			// With nothing to download, ExecuteAsync does nothing; the index task's completion then
			// reports the end of the list, so the local index is saved and Listeners are raised.
			mTaskExecutor.ExecuteAsync();
		}
		
		/// <summary>
		/// Rewrites the whole index from mLocalList, one "name|version|url" line per entry, in the
		/// format StringToList reads back.
		/// </summary>
		protected void SaveLocalList()
		{
			if (File.Exists(mLocalIndexPath)) {
				File.Delete(mLocalIndexPath);							
			}
			
			StreamWriter streamWriter = File.CreateText(mLocalIndexPath);
			foreach (KeyValuePair<string, FileEntry> pair in mLocalList) {
				streamWriter.WriteLine(string.Format("{0}|{1}|{2}", pair.Value.Name, pair.Value.Version, pair.Value.Url));
			}
			streamWriter.Close();
		}
		
		/// <summary>
		/// Created when the class is first used, which also runs the constructor that hooks
		/// OnTaskComplete to the executor.
		/// </summary>
		private static DownloadManager mInstance = new DownloadManager();
	}
	
	public class FileEntry
	{
		public const int NAME_IDX = 0;
		public const int VERSION_IDX = 1;
		public const int URL_IDX = 2;
			
		public string Name;
		public string Version;
		public string Url;
		
		/// <summary>
		/// The array needs at least three elements; each of the three fields is trimmed.
		/// </summary>
		public FileEntry(string[] arr)
		{
			Name = arr[NAME_IDX].Trim();
			Version = arr[VERSION_IDX].Trim();
			Url = arr[URL_IDX].Trim();
		}
	}
	
	public class DownloadTask : ITask
	{
		public event TaskExecutor.OnTaskComplete Listeners;
		
		public FileEntry Entry {get; private set;}
		public string Data {get; private set;}
		public string Url {get {return mUrl;}}
		public int MaxRetryCount {get; set;}
		/// <summary>
		/// Milliseconds for Thread.Sleep before each retry; it blocks the calling thread, and with
		/// the default of zero there is no wait.
		/// </summary>
		public int RetryDelay {get; set;}
		
		protected bool RequestSuccess {get; private set;}
		protected bool ResponseSuccess {get; private set;}
		protected bool TaskCancelled {get; set;}
		
		private readonly string mUrl;
		private int mRetryCount;
		
		public DownloadTask(string srcUrl)
		{
			mUrl = srcUrl;
			Entry = null;
		}
		
		public DownloadTask(FileEntry fileEntry)
		{
			mUrl = fileEntry.Url;
			Entry = fileEntry;
		}
		
		/// <summary>
		/// Clears the outcome flags and the retry count so the same task can be run again.
		/// </summary>
		public void Reset()
		{
			TaskCancelled = false;
			RequestSuccess = false;
			ResponseSuccess = false;
			mRetryCount = 0;
		}
		
		/// <summary>
		/// MakeRequest returns true as soon as the request is sent, so Run reports true before any
		/// response; the outcome arrives later in OnRequestFinished.
		/// </summary>
		public bool Run()
		{
			bool r = MakeRequest();
			if (!r) {
				r = Retry();
			}
			return r;
		}
		
		/// <summary>
		/// True only after a response arrived and was judged good.
		/// </summary>
		public virtual bool Success {
			get { return RequestSuccess && ResponseSuccess; }
		}
		
		private void OnRequestFinished(BestHTTP.HTTPRequest request, BestHTTP.HTTPResponse response)
		{
			// Response received
			RequestSuccess = true;
			
			// Check the outcome of the request
			switch (request.State)
			{
			// The request finished without any problem.
			case BestHTTP.HTTPRequestStates.Finished:
				// Any status below 400 counts as success, so a 304 passes and a 404 fails with
				// empty Data.
				if (response.StatusCode < 400) {
					ResponseSuccess = true;
					Data = response.DataAsText;
				} else {
					ResponseSuccess = false;
					Data = string.Empty;
				}
				break;

			// The request finished with an unexpected error. The request's Exception property may contain more info about the error.
			case BestHTTP.HTTPRequestStates.Error:
				ResponseSuccess = false;
				break;

			// The request aborted, initiated by the user.
			case BestHTTP.HTTPRequestStates.Aborted:
				ResponseSuccess = false;
				break;

			// Connecting to the server is timed out.
			case BestHTTP.HTTPRequestStates.ConnectionTimedOut:
				ResponseSuccess = false;
				break;

			// The request didn't finished in the given time.
			case BestHTTP.HTTPRequestStates.TimedOut:
			default:
				ResponseSuccess = false;
				break;
			}
			// A failure first tries another request, and Listeners hear only once the retries are
			// used up; a success is reported at once.
			if (!Success) {
				if (!Retry() && Listeners != null) {
					Listeners(this);
				}
			} else if (Listeners != null) {
				Listeners(this);
			}
		}
		
		private bool MakeRequest()
		{
			Uri uri = new Uri(mUrl);
			BestHTTP.HTTPRequest request = new BestHTTP.HTTPRequest(uri, BestHTTP.HTTPMethods.Get, OnRequestFinished);
			request.Send();
			return true;
		}
		
		private bool Retry()
		{
			// With MaxRetryCount 3, retries are made while the count is 0, 1 and 2; a negative
			// maximum retries without limit.
			if (mRetryCount < MaxRetryCount || MaxRetryCount < 0) {
				if (RetryDelay > 0) {
					System.Threading.Thread.Sleep(RetryDelay);
				}
				mRetryCount++;
				// MakeRequest returns true in every case, so the recursive call is not reached.
				if (MakeRequest()) {
					return true;
				} else {
					return Retry();
				}
			} else {
				return false;
			}
		}
	}
	
	public class TaskExecutor
	{
		public delegate void OnTaskComplete(ITask task);
		public event OnTaskComplete Listeners;
		
		/// <summary>
		/// mNumTasks mirrors the list's Count and is kept in step by the Tasks setter, AddTask and
		/// ClearTasks.
		/// </summary>
		public int NumTasks {
			get { return mNumTasks; }
		}
		
		public IEnumerable<ITask> Tasks {
			get {
				return mTasks;
			}
			set {
				if (value != null) {
					if (mTasks == null) {
						mTasks = new List<ITask>(value);
					} else {
						mTasks.Clear();
						mTasks.AddRange(value);
					}
					mNumTasks = mTasks.Count;
				} else {
					if (mTasks != null) {
						mTasks.Clear();
					}
					mNumTasks = 0;
				}
			}
		}
		
		public int NumTasksCompleted {
			get { return mNumTasksCompleted; }
		}
		
		public int TaskDelay {
			get { return mTaskDelay; }
			set { mTaskDelay = value; }
		}
		
		public float Progress {
			// 2 of 4 tasks done gives 0.5.
			get { return (float)mNumTasksCompleted / (float)mNumTasks; }
		}
		
		public bool StopOnTaskFailed {
			get { return mStopOnTaskFailed; }
			set { mStopOnTaskFailed = value; }
		}
		
		protected int mNumTasks;
		protected List<ITask> mTasks;
		protected int mNumTasksCompleted;
		protected int mTaskDelay;
		protected bool mStopOnTaskFailed;
		
		public TaskExecutor() { }
		
		public TaskExecutor(IEnumerable<ITask> tasks)
		{
			this.Tasks = tasks;
		}
		
		public TaskExecutor(params ITask[] tasks)
		{
			this.Tasks = tasks;
		}
		
		public void AddTask(ITask task)
		{
			if (mTasks == null) {
				mTasks = new List<ITask>();
			}
			mTasks.Add(task);
			mNumTasks = mTasks.Count;
		}
	
		public void ClearTasks()
		{
			// Acts only while mNumTasks is positive, so a list already counted as empty is left
			// alone.
			if (mNumTasks > 0) {
				if (mTasks != null) {
					mTasks.Clear();
				}
				mNumTasks = 0;
			}
		}
		
		/// <summary>
		/// Runs each task on the caller's thread, reports it to Listeners right after Run, then
		/// sends null; an exception from Run is swallowed and the task is still reported.
		/// </summary>
		public void Execute()
		{
			UnityEngine.Debug.Log("Execute()");
			if (mNumTasks > 0) {
				ITask task;
				for (int i = 0; i < mNumTasks; i++) {
					task = mTasks[i];
					try {
						if (task.Run()) {
							mNumTasksCompleted++;
						}
					} catch (Exception) { }
					if (Listeners != null) {
						Listeners(task);
					}
					// Success is read right after Run, which for DownloadTask is before its
					// response arrives.
					if (mStopOnTaskFailed && !task.Success) {
						break;
					}
					if (mTaskDelay > 0) {
						System.Threading.Thread.Sleep(mTaskDelay);
					}
				}
				if (Listeners != null) {
					Listeners(null);
				}
			}
		}
		
		public void ExecuteAsync()
		{
			UnityEngine.Debug.Log("ExecuteAsync()");
			// The counter doubles as the index of the next task to run.
			mNumTasksCompleted = 0;
			if (mNumTasks > 0) {
				ExecuteNextTask();
			}
		}
		
		private bool ExecuteNextTask()
		{
			if (mNumTasksCompleted >= mNumTasks) {
				return false;
			}
			try {
				// The executor subscribes before Run so the task's completion callback reaches it.
				ITask task = mTasks[mNumTasksCompleted];
				task.Listeners += OnLocalTaskComplete;
				return task.Run();
			} catch (Exception e) {
				// The chain stops here with no end-of-list signal.
				UnityEngine.Debug.LogException(e);
			}
			return false;
		}
		
		private void OnLocalTaskComplete(ITask task)
		{
			// Unsubscribing keeps a task from reporting twice if it is run again.
			task.Listeners -= OnLocalTaskComplete;
			int completed = ++mNumTasksCompleted;
			if (Listeners != null) {
				Listeners(task);
			}
			// After a failed task with StopOnTaskFailed set, the chain ends without the null end
			// signal.
			if (mStopOnTaskFailed && !task.Success) {
				return;
			} else if (mNumTasksCompleted < mNumTasks) {
				// A listener that restarted the executor reset the count and has already started
				// the new list's first task.
				if (mNumTasksCompleted == completed) {
					ExecuteNextTask();
				}
			} else if (Listeners != null) {
				Listeners(null);
			}
		}
		
		/// <summary>
		/// Matches the WaitCallback signature used by ExecuteThread.
		/// </summary>
		protected void Execute(object threadContext)
		{
			UnityEngine.Debug.Log("Execute() in context: " + threadContext);
			Execute();
		}
		
		public void ExecuteThread()
		{
			UnityEngine.Debug.Log("ExecuteThread()");
			if (mNumTasks > 0) {
				// Execute runs on a thread-pool thread, so Listeners are invoked there as well.
				System.Threading.ThreadPool.QueueUserWorkItem(Execute);
			}
		}
		
		/// <summary>
		/// Runs one task per frame, or waits TaskDelay between tasks; it neither resets the
		/// completed count nor raises the null end signal.
		/// </summary>
		public System.Collections.IEnumerator ExecuteYield()
		{
			UnityEngine.Debug.Log("ExecuteYield()");
			if (mNumTasks > 0) {
				foreach (ITask task in mTasks) {
					if (task.Run()) {
						mNumTasksCompleted++;
					}
					if (Listeners != null) {
						Listeners(task);
					}
					if (mStopOnTaskFailed && !task.Success) {
						yield break;
					}
					if (mTaskDelay > 0) {
						// TaskDelay is in milliseconds, so 500 waits 0.5 seconds.
						yield return new UnityEngine.WaitForSeconds(mTaskDelay/1000f);
					} else {
						yield return null;
					}
				}
			}
			yield return null;
		}
	}
}
