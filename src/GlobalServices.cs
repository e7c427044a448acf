/// <summary>
/// Static string helpers for comma-grouped numbers, removing a prefix by its length, and zero
/// padding to a minimum width.
/// </summary>
public class GlobalServices {
    public static string ToCurrencyFormat(int value) {
        string res = value.ToString();
        // Works from the right, using the original length, so earlier inserts never shift later
        // positions; 1234567 gets a comma at index 4, then at index 1, giving 1,234,567.
        for(int i = 3, length = res.Length; length > i; i += 3) {
            res = res.Insert(length - i, ",");
        }
        return res;
    }

    public static string Substring(string main, string sub) {
        return main.Substring(sub.Length, main.Length - sub.Length);
    }

    public static string ShowDigit(int value, int digit) {
        string res = value.ToString();
        while(res.Length < digit) res = res.Insert(0, "0");
        return res;
    }
}
