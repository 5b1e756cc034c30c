// Stand-in for the account service's user store and token signing: plain, kept as a JSON file in the
// data folder (device eligibility marks stay in memory).
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace Services;

public class Accounts
{
	public class User
	{
		public string Id;
		public string Email;
		public string Password;
		public string FirstName;
		public string LastName;
		public List<string> JobCodes = new List<string>();
		public List<Dictionary<string, object>> Knacks = new List<Dictionary<string, object>>();
	}

	// What the file keeps: the signing secret, the users and the signatures of ended tokens.
	class Kept
	{
		public byte[] Secret = RandomNumberGenerator.GetBytes(32);
		public List<User> Users = new List<User>();
		public HashSet<string> EndedTokens = new HashSet<string>();
	}

	// The job codes the stand-in knows; any other code is rejected.
	public static readonly HashSet<string> KnownJobCodes = new HashSet<string> { "JOB123", "JOB456" };

	readonly object gate = new object();
	readonly string file;
	readonly Kept kept;
	readonly Dictionary<string, User> users = new Dictionary<string, User>();
	readonly HashSet<string> eligibleDevices = new HashSet<string>();
	readonly byte[] secret;
	int nextId = 1;

	public readonly User Seeded;
	// The user that the sign-in pages have signed in; null after /logout.
	public User SignedIn;

	public Accounts(string email, string password, string folder)
	{
		file = Path.Combine(folder, "accounts.json");
		kept = Program.Load<Kept>(file);
		secret = kept.Secret;
		foreach (User user in kept.Users)
		{
			users[user.Id] = user;
			nextId = Math.Max(nextId, int.Parse(user.Id) + 1);
		}
		Seeded = FindByEmail(email);
		if (Seeded == null)
		{
			Seeded = Register(email, password, "Pat", "Player");
			Seeded.Knacks.Add(Knack(1, "Quick Study", "<p>Learns new rules fast &#x2013; even under pressure.</p>", 3, "1"));
			Seeded.Knacks.Add(Knack(2, "Steady Hand", "<p>Keeps calm &#38; precise.</p>", 2, "2"));
			Save();
		}
		SignedIn = Seeded;
	}

	/// <summary>Writes the kept data to the file.</summary>
	void Save()
	{
		kept.Users = users.Values.ToList();
		Program.Save(file, kept);
	}

	static Dictionary<string, object> Knack(int n, string title, string description, int stars, string category)
	{
		return new Dictionary<string, object>
		{
			["title"] = title,
			["description"] = description,
			["imageUrlLarge"] = "https://api.service.example/badges/" + n + ".png",
			["stars"] = stars,
			["selbelorCategoryId"] = category,
		};
	}

	/// <summary>Adds a user; null when the e-mail is taken.</summary>
	public User Register(string email, string password, string firstName, string lastName)
	{
		lock (gate)
		{
			if (users.Values.Any(u => string.Equals(u.Email, email, StringComparison.OrdinalIgnoreCase)))
			{
				return null;
			}
			User user = new User { Id = (nextId++).ToString(), Email = email, Password = password, FirstName = firstName ?? "", LastName = lastName ?? "" };
			users[user.Id] = user;
			Save();
			return user;
		}
	}

	public User Find(string id)
	{
		lock (gate)
		{
			return id != null && users.TryGetValue(id, out User user) ? user : null;
		}
	}

	public User FindByEmail(string email)
	{
		lock (gate)
		{
			return users.Values.FirstOrDefault(u => string.Equals(u.Email, email, StringComparison.OrdinalIgnoreCase));
		}
	}

	public bool AddJobCode(User user, string code)
	{
		if (string.IsNullOrEmpty(code) || !KnownJobCodes.Contains(code))
		{
			return false;
		}
		lock (gate)
		{
			if (!user.JobCodes.Contains(code))
			{
				user.JobCodes.Add(code);
				Save();
			}
		}
		return true;
	}

	public void MarkEligible(string deviceId)
	{
		lock (gate)
		{
			eligibleDevices.Add(deviceId);
		}
	}

	public bool IsEligible(string deviceId)
	{
		lock (gate)
		{
			return eligibleDevices.Contains(deviceId);
		}
	}

	/// <summary>Ends the token of a valid "Bearer &lt;jwt&gt;" header, so that it no longer verifies.</summary>
	public void End(string authorization)
	{
		if (Verify(authorization) != null)
		{
			lock (gate)
			{
				kept.EndedTokens.Add(authorization.Substring(7).Trim().Split('.')[2]);
				Save();
			}
		}
	}

	/// <summary>An HS256 JWT whose payload holds userId, email, exp and a token id.</summary>
	public string Sign(User user)
	{
		string head = Base64Url(Encoding.UTF8.GetBytes("{\"alg\":\"HS256\",\"typ\":\"JWT\"}"));
		string body = Base64Url(JsonSerializer.SerializeToUtf8Bytes(new
		{
			userId = user.Id,
			email = user.Email,
			exp = DateTimeOffset.UtcNow.AddDays(1).ToUnixTimeSeconds(),
			jti = Guid.NewGuid().ToString("N"),
		}));
		return head + "." + body + "." + Base64Url(HMACSHA256.HashData(secret, Encoding.ASCII.GetBytes(head + "." + body)));
	}

	/// <summary>The user of a valid, unexpired, not ended "Bearer &lt;jwt&gt;" header, else null.</summary>
	public User Verify(string authorization)
	{
		if (authorization == null || !authorization.StartsWith("Bearer ", StringComparison.Ordinal))
		{
			return null;
		}
		string[] parts = authorization.Substring(7).Trim().Split('.');
		if (parts.Length != 3)
		{
			return null;
		}
		try
		{
			byte[] expected = HMACSHA256.HashData(secret, Encoding.ASCII.GetBytes(parts[0] + "." + parts[1]));
			if (!CryptographicOperations.FixedTimeEquals(expected, FromBase64Url(parts[2])))
			{
				return null;
			}
			lock (gate)
			{
				if (kept.EndedTokens.Contains(parts[2]))
				{
					return null;
				}
			}
			JsonElement payload = JsonDocument.Parse(FromBase64Url(parts[1])).RootElement;
			if (payload.GetProperty("exp").GetInt64() < DateTimeOffset.UtcNow.ToUnixTimeSeconds())
			{
				return null;
			}
			return Find(payload.GetProperty("userId").GetString());
		}
		catch (Exception e) when (e is FormatException || e is JsonException || e is KeyNotFoundException || e is InvalidOperationException)
		{
			return null;
		}
	}

	/// <summary>The reply of login, register and get-user ("success" is the string "true").</summary>
	public Dictionary<string, object> Describe(User user)
	{
		return new Dictionary<string, object>
		{
			["success"] = "true",
			["userId"] = user.Id,
			["email"] = user.Email,
			["firstName"] = user.FirstName,
			["lastName"] = user.LastName,
			["profileImageURL"] = "https://api.service.example/profiles/" + user.Id + ".png",
			["jwtToken"] = Sign(user),
			["shareLink"] = "https://account.gameportal.example/share/" + user.Id,
		};
	}

	static string Base64Url(byte[] data)
	{
		return Convert.ToBase64String(data).TrimEnd('=').Replace('+', '-').Replace('/', '_');
	}

	static byte[] FromBase64Url(string text)
	{
		string s = text.Replace('-', '+').Replace('_', '/');
		return Convert.FromBase64String(s + new string('=', (4 - s.Length % 4) % 4));
	}
}
