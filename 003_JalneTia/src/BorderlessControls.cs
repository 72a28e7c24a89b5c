namespace JalneTia;

// Input controls drawn without their platform border or underline; the platform handlers (004)
// remove the border, the controls themselves add nothing to their base.

public class BorderlessEntry : Entry
{
}

public class BorderlessNumericEntry : BorderlessEntry
{
}

public class BorderlessPlacesEntry : BorderlessEntry
{
}

public class BorderlessDatePicker : DatePicker
{
}

public class BorderlessTimePicker : TimePicker
{
}

public class BorderlessPicker : Picker
{
}
