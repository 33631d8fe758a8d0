/*
 * Runs a chat-style conversation page: a director hands out conversation parts in order, and this
 * view model posts each one as item view models into an observable collection, pausing between
 * posts, until a prompt offers responses. Choosing a response removes the pending response items,
 * posts the user's decision and the reaction, tells the director, and resumes posting. Collection
 * changes and scrolling are queued onto the main thread, while posting runs on background tasks.
 * BeginConversation must run before any posting, because it stores the scroll view and bottom
 * element that every scroll uses.
 */
using BarBack.Common.Adapter;
using BarBack.Common.ViewModel;
using BarBack.Core.Drink;
using BarBack.Laboratory.Conversation;
using BarBack.Laboratory.Conversation.Director;
using BarBack.Page.Load;
using BarBack.Page.Recipe.Result;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace BarBack.Page.Conversation
{
	public class ConversationPageViewModel : BaseViewModel
	{
		/// <summary>
		/// Millisecond pauses after each posted item, chosen by speaker; response buttons use the
		/// shorter value as a base animation delay.
		/// </summary>
		private static long POST_TIME_BARBACK_MS = 1500;
		private static long POST_TIME_USER_MS = 1500;
		private static long POST_TIME_RESPONSE_MS = 300;
		private ScrollView Scroll { get; set; }
		private Element BottomElement { get; set; }
		private ConversationDirector Director { get; set; }
		public ObservableCollection<ConversationItemViewModel> ConversationItems { get; set; }
		public ConversationPageViewModel(DrinkCollection drinkCollection)
		{
			Director = new ConversationDirector(drinkCollection);

			ConversationItems = new ObservableCollection<ConversationItemViewModel>();

			// The flow starts with the welcome, then the prerequisites, then the path prompt; the
			// director pops parts in this order.
			Director.Flow = new List<IConversationPart>();
			Director.Flow.AddRange(ConversationLaboratory.GetConversationWelcome());
			Director.Flow.AddRange(ConversationLaboratory.GetConversationPrerequisites());
			Director.Flow.Add(ConversationLaboratory.GetConversationPathPrompt());
		}
		public void BeginConversation(ScrollView scrollView, Element bottomElement)
		{
			Scroll = scrollView;
			BottomElement = bottomElement;
			// Posting sleeps between items, so it runs off the UI thread.
			Task.Run(() =>
			{
				PostUntilNextPrompt();
			});
		}
		private async void OnResponseSelected(ConversationResponse selectedResponse)
		{
			// Removals are queued to the main thread and run later, so scanning from the end
			// queues them in descending index order and keeps each later index valid.
			for (int i = ConversationItems.Count - 1; i >= 0; i--)
				if (ConversationItems[i].Data is ConversationResponse)
				{
					int tempId = i;
					Device.BeginInvokeOnMainThread(() =>
					{
						ConversationItems.RemoveAt(tempId);
					});
				}
			// The decision and reaction are posted before the director is told, so the next parts
			// appear after them.
			await AddConversationItems(selectedResponse.GetDecisionSpeeches(), POST_TIME_USER_MS);
			await AddConversationItems(selectedResponse.GetReactionSpeeches(), POST_TIME_BARBACK_MS);
			Director.OnResponseSelected(selectedResponse);
			PostUntilNextPrompt();
		}
		/// <summary>
		/// Returns true only when a prompt with at least one response was posted; for a nested
		/// list, the results of its parts are ORed together.
		/// </summary>
		private async Task<bool> PostConversationPart(IConversationPart part)
		{
			bool isPrompted = false;
			if (part is ConversationSpeech)
			{
				ConversationSpeech speech = (ConversationSpeech)part;
				if (speech.Speaker == ConversationSpeaker.BarBack)
				{
					await AddConversationItems(speech, POST_TIME_BARBACK_MS);
				}
				else
				{
					await AddConversationItems(speech, POST_TIME_USER_MS);
				}
			}
			else if (part is List<IConversationPart>)
			{
				List<IConversationPart> parts = (List<IConversationPart>)part;
				foreach (IConversationPart sp in parts)
				{
					isPrompted |= await PostConversationPart(sp);
				}
			}
			else if (part is ConversationPrompt)
			{
				ConversationPrompt prompt = (ConversationPrompt)part;
				List<ConversationSpeech> speeches = prompt.BarBackSpeeches;
				await AddConversationItems(speeches, POST_TIME_BARBACK_MS);
				List<ConversationResponse> responses = prompt.UserResponses;
				List<ConversationItemViewModel> viewModels = new List<ConversationItemViewModel>();
				for (int i = 0; i < responses.Count; i++)
				{
					ConversationResponse response = responses[i];
					ConversationItemViewModel vm = ConversationViewModelAdapter.ToViewModel(response);
					// A click starts the selection on a background task so its delays do not block
					// the UI.
					vm.OnClickAction = new Action(() =>
					{
						Task.Run(() =>
						{
							OnResponseSelected(response);
						});
					});
					viewModels.Add(vm);
				}
				await AddConversationItems(viewModels, POST_TIME_RESPONSE_MS, true);
				// A prompt with no responses does not stop posting, because nothing could be
				// clicked to resume.
				isPrompted = (responses.Count != 0);
			}
			Device.BeginInvokeOnMainThread(() =>
			{
				Scroll.ScrollToAsync(BottomElement, ScrollToPosition.End, false);
			});
			return isPrompted;
		}
		/// <summary>
		/// Pops and posts parts until a prompt needs an answer or the director runs out.
		/// </summary>
		private async void PostUntilNextPrompt()
		{
			bool isPrompted = false;
			while (!isPrompted)
			{
				IConversationPart part;
				if (Director.TryPopNextPart(out part))
				{
					 isPrompted = await PostConversationPart(part);
				}
				else
				{
					break;
				}
			}
		}
		private async Task<bool> AddConversationItems(ConversationSpeech speech, long responseTime)
		{
			return await AddConversationItems(new List<ConversationSpeech>() { speech }, responseTime);
		}
		private async Task<bool> AddConversationItems(List<ConversationSpeech> speeches, long responseTime)
		{
			return await AddConversationItems(ConversationViewModelAdapter.ToViewModel(speeches), responseTime);
		}
		/// <summary>
		/// With the flag set, all items are added in one main-thread batch with staggered animation
		/// delays: with a 300 ms response time, the delays are 400, 500 and 600 ms. Without it,
		/// each item is added, then a scroll follows after 100 ms, then the loop waits the full
		/// response time.
		/// </summary>
		private async Task<bool> AddConversationItems(List<ConversationItemViewModel> viewModels, long responseTime, bool addResponseTimeToViewModel = false)
		{
			if (addResponseTimeToViewModel)
			{
				Device.BeginInvokeOnMainThread(() =>
				{
					int extraAnimationMs = 100;
					for (int i = 0; i < viewModels.Count; i++)
					{
						ConversationItemViewModel viewModel = viewModels[i];
						viewModel.AppearAnimationDelay = (int)responseTime + extraAnimationMs * (i + 1);
						if (viewModel.IsForNavigation)
						{
							viewModel.OnClickAction = new Action(ToResults);
						}
						ConversationItems.Add(viewModel);
					}
					Scroll.ScrollToAsync(BottomElement, ScrollToPosition.End, false);
				});
				// Blocks the calling thread for 100 ms instead of awaiting.
				Task.Delay(100).Wait();
			}
			else
			{
				for (int i = 0; i < viewModels.Count; i++)
				{
					int tempId = i;
					Device.BeginInvokeOnMainThread(() =>
					{
						ConversationItemViewModel viewModel = viewModels[tempId];
						if (viewModel.IsForNavigation)
						{
							viewModel.OnClickAction = new Action(ToResults);
						}
						ConversationItems.Add(viewModel);
					});
					await Task.Delay(100);
					Device.BeginInvokeOnMainThread(() =>
					{
						Scroll.ScrollToAsync(BottomElement, ScrollToPosition.End, false);
					});
					await Task.Delay((int)responseTime);
				}
			}
			return true;
		}
		/// <summary>
		/// Shows a loading popup, swaps the flyout detail for a result page built from the
		/// director's recommend request, then pops a popup if any remains.
		/// </summary>
		private async void ToResults()
		{
			await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new LoadingPopup(true), false);
			Device.BeginInvokeOnMainThread(() =>
			{
				((FlyoutPage)Application.Current.MainPage).Detail = new NavigationPage(new RecipeResultPage(Director.RecommendRequest));
			});
			if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Count > 0)
			{
				await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(false);
			}
		}
	}
}
