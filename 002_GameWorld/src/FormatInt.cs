/// <summary>
/// Shortens an int's decimal text by dropping whole groups of three digits and adding a suffix, so
/// 12345 becomes "12k".
/// </summary>
public static class FormatInt {
    public static string[] kiloFormat = {"" /* 0-9 */, "k" /*10-99*/, "m", "b", "t"};

    public static string GetPostfix(this int value) {
        //normal is -> 100 - "", 1000k - "k", 1000000m - "m" and etc.

        var result = $"{value}";

        if (value.ToString().Length >= 4 && value.ToString().Length <= 6)
            result = $"{value.ToString().Substring(0, value.ToString().Length - 3)}{kiloFormat[1]}";
        else for (var z = 1; z < kiloFormat.Length; z++) {
                // Lengths 7-9 take "m" and length 10 takes "b", so int.MaxValue gives "2b".
                if (value.ToString().Length > 3 * z + 3 && value.ToString().Length < 3 * z + 7) {
                    result = $"{value.ToString().Substring(0, value.ToString().Length - 3 * z - 3)}{kiloFormat[z + 1]}";
                }
            }

        return result;
    }
}
