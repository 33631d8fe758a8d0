/*
 * Picks the chat bubble template for a conversation entry: the user template for responses and
 * user speech, the BarBack template for everything else.
 */
using BarBack.Page.Conversation;
using BarBack.Laboratory.Conversation;
using BarBack.Laboratory.Conversation.Director;
using Xamarin.Forms;

namespace BarBack.Resource.DataTemplate.Selector {
    public class ConversationDataTemplateSelector : DataTemplateSelector {
		public Xamarin.Forms.DataTemplate BarBackDataTemplate { get; set; }
		
		public Xamarin.Forms.DataTemplate UserDataTemplate { get; set; }

		protected override Xamarin.Forms.DataTemplate OnSelectTemplate(object item, BindableObject container)
		{
			// Anything that isn't a ConversationItemViewModel, or has null Data, gets the BarBack
			// template rather than null.
			if (!(item is ConversationItemViewModel conversationItemModel) || conversationItemModel.Data == null)
				return BarBackDataTemplate;


			IConversationItem data = conversationItemModel.Data;
			if (data is ConversationResponse)
				return UserDataTemplate;

			// Speech from any speaker other than User uses the BarBack side.
			if (data is ConversationSpeech conversationSpeech) {
				if (conversationSpeech.Speaker == ConversationSpeaker.User)
					return UserDataTemplate;
				
				return BarBackDataTemplate;
			}

			return BarBackDataTemplate;
		}
	}
}
