/// <summary>
/// URL categories numbered from 1 upward, so zero is not a named member.
/// </summary>
public enum UrlType {
	OfficialWebsite	=	1,
	Activity,
	CustomerService,
	Bahamut,
	Prepaid,
	FanGroup
}
