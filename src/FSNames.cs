/// <summary>
/// Name pools for generated players; FSPlayer keeps an index into each.
/// </summary>
public static class FSNames {

	/// <summary>
	/// Forty first names in alphabetical order, so valid indexes run from 0 (Aaron) to 39 (Will);
	/// inserting, removing or reordering entries changes which name any kept index points at.
	/// </summary>
	public static string[] allFirstNames = new string[]{
		"Aaron", "Andre", "Anthony", "Ben", "Brandon", "Calvin", "Carlos", "Chris", "Darius", "David",
		"Derek", "Devin", "Eddie", "Eric", "Frank", "Gabe", "Greg", "Hector", "Isaiah", "Jamal",
		"Jason", "Javier", "Jerome", "Kevin", "Kyle", "Lamar", "Leon", "Luis", "Malik", "Marcus",
		"Mike", "Nate", "Omar", "Paul", "Ray", "Sam", "Terrell", "Tony", "Victor", "Will"
	};

	/// <summary>
	/// Also forty entries, from 0 (Adams) to 39 (Young); a player holds a separate index into each
	/// pool, so the two lengths need not match.
	/// </summary>
	public static string[] allLastNames = new string[]{
		"Adams", "Allen", "Baker", "Brooks", "Brown", "Carter", "Chen", "Clark", "Davis", "Diaz",
		"Evans", "Foster", "Garcia", "Green", "Hall", "Harris", "Hill", "Jackson", "Johnson", "Jones",
		"Kim", "Lee", "Lewis", "Lopez", "Martin", "Miller", "Moore", "Nguyen", "Parker", "Perez",
		"Reed", "Robinson", "Scott", "Smith", "Taylor", "Thomas", "Turner", "Walker", "White", "Young"
	};
}
