/*
 * Holds a user's status values, such as name parts, counts, rank and route, plus pet and character
 * fields, as plain settable properties with no logic.
 */
namespace Mypage
{
	public class UStatusDetail{
		public UStatusDetail(){}
		public string LastName{get; set;}
		public string FirstName{get; set;}
		public int MessageNum{get; set;}
		public string Comment{get; set;}
		public string RankName{get; set;}
		public int Charm{get; set;}
		public int MateCount{get; set;}
		public int MateMaxCount{get; set;}
		public string RouteName{get; set;}
		public int StoryGameScore{get; set;}
		//Pet	
		public string PetName{get; set;}
		public int PetId{get; set;}
		public int PetLevel{get; set;}
		public int PetType{get; set;}

		//Chara
		public int CharaId{get; set;}
	}
}
