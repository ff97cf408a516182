/// <summary>
/// Names the friend kinds; Marshmellow is the one Version checks for and grants.
/// </summary>
public enum FriendType {Dust, Aloe, Olando, Earpeace, Sweetpotato, Marshmellow, Fire, Narae,}
